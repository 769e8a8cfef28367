/*
 * Cycles a SpriteRenderer through Sprites, showing the next frame each time more than _swapTime
 * seconds of game time have passed. It wraps to the first frame after the last one.
 */
using System.Collections.Generic;
using UnityEngine;

public class SpriteAnimation : MonoBehaviour
{
    [SerializeField] private SpriteRenderer _render;
    public List<Sprite> Sprites;
    private int _curSpriteIndex;
    private float _lastimeChangeSprite;
    [SerializeField] private float _swapTime = .04f;
    private int numSpriteOfAnim = 2;

    // Start is called before the first frame update
    void Start()
    {
        // The count is taken once here, so sprites added later are never shown.
        numSpriteOfAnim = Sprites.Count;
    }

    // Update is called once per frame
    void Update()
    {
        if (Time.time - _lastimeChangeSprite > _swapTime)
        {
            _lastimeChangeSprite = Time.time;
            if (_curSpriteIndex >= numSpriteOfAnim)
            {
                _curSpriteIndex = 0;
            }

            UpdateSprite();
            _curSpriteIndex++;
        }
    }

    void UpdateSprite()
    {
        _render.sprite = Sprites[_curSpriteIndex];
    }

    public void RandomStartFrame()
    {
        // Before Start runs the count is still 2, so the random index is 0 or 1.
        _curSpriteIndex = Random.Range(0, numSpriteOfAnim);
        UpdateSprite();
    }
}
