using FMod;
using UnityEngine;
using UnityEngine.UI;

public class BoxScript : MonoBehaviour
{
    [SerializeField]
    private Sprite box1;
    [SerializeField]
    private Sprite box2;
    public Image Img;
    public Animator Anim;
    public void SetBoxById(int id)
    {
        // Any id other than 0 uses box2.
        if (id == 0)
        {
            Img.sprite = box1;
        }
        else
        {
            Img.sprite =box2;
        }
    }

    /// <summary>
    /// Restarts from normalised time 0 on layer 0.
    /// </summary>
    public void SetAnim1()
    {
        Anim.Play(0,0,0);
    }
    /// <summary>
    /// Plays the Idle state from its start once the box has landed.
    /// </summary>
    public void SetAnim2()
    {
        Anim.Play("Idle", 0, 0);
    }
}
