/*
 * Saves and loads the parking car list and the two slot counts, and puts running cars on ground
 * slots. CarsData keeps the car list as an encrypted JSON string and each count as a PlayerPrefs
 * int. Setting the running-slot count fires a callback. CarRunManager indexes the ground slots
 * once in Awake. When a menu slot is sent to the road, it spawns a pooled car on the nearest empty
 * slot or on a given one, and it despawns that car on removal. Its list of occupied slots decides
 * which car gets the lightning bonus.
 */
using System.Collections.Generic;
using System.Linq;
using PathologicalGames;
using UnityEngine;

[System.Serializable]
public class CarsData
{
    public List<CarData> Cars;
    /// <summary>
    /// Fires after every set of NumRunSlotAvaible, including the sets made inside Load.
    /// </summary>
    public System.Action OnNumRunSlotAvaibleChange;

    /// <summary>
    /// Reads 0 if the count was never saved; Load then raises it to the starting count.
    /// </summary>
    public int NumSlotAvaible
    {
        get
        {
            return PlayerPrefs.GetInt(GameDefine.NumSlotAvaible);
        }
        set
        {
            PlayerPrefs.SetInt(GameDefine.NumSlotAvaible, value);
        }
    }
    public int NumRunSlotAvaible
    {
        get
        {
            return PlayerPrefs.GetInt(GameDefine.NumRunSlotAvaible);
        }
        set
        {
            PlayerPrefs.SetInt(GameDefine.NumRunSlotAvaible, value);
            if (OnNumRunSlotAvaibleChange != null)
            {
                OnNumRunSlotAvaibleChange();
            }
        }
    }

    /// <summary>
    /// count matters only when there is no save: count locked, empty entries are created, and the
    /// first NumberParkingSlotStart entries become unlocked and filled. Cars must already be a
    /// list, and count must be at least NumberParkingSlotStart.
    /// </summary>
    public void Load(int count)
    {
        string s = PlayerPrefsUtility.GetEncryptedString("carsdata", string.Empty);
        if (s != string.Empty)
        {
            Cars = JsonHelper.FromJson<CarData>(s);
        }
        else
        {
            for (int i = 0; i < count; i++)
            {
                Cars.Add(new CarData()
                {
                    Level = 0,
                    IsUnlocked = false,
                    IsEmpty = true
                });
            }
            NumSlotAvaible = GameDefine.NumberParkingSlotStart;
            NumRunSlotAvaible = GameDefine.NumberRunningSlotStart;
            for (int i = 0; i < GameDefine.NumberParkingSlotStart; i++)
            {
                Cars[i].IsUnlocked = true;
            }
            for (int i = 0; i < GameDefine.NumberParkingSlotStart; i++)
            {
                Cars[i].IsEmpty = false;
            }

            Save();
        }

        // Fixes a saved parking count that is below the start value (including a missing key).
        // This sets only the unlocked flags; IsEmpty is left as it is.
        if (NumSlotAvaible < GameDefine.NumberParkingSlotStart)
        {
            NumSlotAvaible = GameDefine.NumberParkingSlotStart;
            for (int i = 0; i < GameDefine.NumberParkingSlotStart; i++)
            {
                Cars[i].IsUnlocked = true;
            }
            Save();
        }

        // Raising the count here also fires OnNumRunSlotAvaibleChange.
        if (NumRunSlotAvaible < GameDefine.NumberRunningSlotStart)
        {
            NumRunSlotAvaible = GameDefine.NumberRunningSlotStart;
        }
    }

    public void Save()
    {
        var result = JsonHelper.ToJson(Cars);
        PlayerPrefsUtility.SetEncryptedString("carsdata", result);
    }
}

/// <summary>
/// SlotIndex is written by AddCar with the ground slot index the car drives on.
/// </summary>
[System.Serializable]
public class CarData
{
    public int Level;
    public bool IsEmpty;
    public bool IsOnRoad;
    public int SlotIndex;
    public bool IsUnlocked;
}

public class CarRunManager : MonoBehaviour
{
    public static CarRunManager Instance;    

    [SerializeField]
    private Transform _airContainer;
    [SerializeField]
    private Transform _groundContainer;
    [SerializeField]
    private List<RunSlot> _groundSlots = new List<RunSlot>();
    public List<GameObject> CarRuns;
    /// <summary>
    /// Holds the occupied ground slots in the order cars were placed; ActiveCarLighting reads it.
    /// </summary>
    private List<RunSlot> _listSlotsHascar = new List<RunSlot>();
    public static SpawnPool Pool;

    void Awake()
    {
        Instance = this;
        Pool = gameObject.AddComponent<SpawnPool>();
        Init();
    }

    /// <summary>
    /// Scans only slots with no car and keeps the closest by 2D distance. The strict comparison
    /// keeps the earlier slot on a tie, and the 1000 start means a slot farther away is never
    /// chosen. Returns null when all slots are taken.
    /// </summary>
    public RunSlot GetNearestSlot(Vector3 postion)
    {
        RunSlot nearestSlot = null;
        float dis = 1000;
        float cur = 0;

        foreach (var item in _groundSlots)
        {
            if (item.Car == null)
            {
                cur = Vector2.Distance(postion, item.transform.position);
                if (cur < dis)
                {
                    nearestSlot = item;
                    dis = cur;
                }
            }
        }

        return nearestSlot;
    }

    /// <summary>
    /// SlotIndex follows child order under _groundContainer, so the indexes match the positions in
    /// _groundSlots.
    /// </summary>
    private void Init()
    {
        _groundSlots.Clear();
        int i = 0;
        foreach (Transform item in _groundContainer)
        {
            var slot = item.GetComponent<RunSlot>();
            slot.SlotIndex = i;
            i++;
            _groundSlots.Add(slot);
        }
    }

    /// <summary>
    /// Checks the global road capacity first, then picks a slot. An index of -1 means the free slot
    /// nearest the pointer; any other index takes _groundSlots[index] directly.
    /// </summary>
    public bool AddCar(MenuSlotItem slot, int index = -1)
    {
        if (!GameController.Instance.CheckCanAddCarToRunningSlot())
        {
            NotifyManager.Instance.ShowNoSlotOnTheRoadNotify();
            return false;
        }

        bool isFly = GameData.Instance.IsCarFly(slot.CarData.Level);
        RunSlot emptySlot;
        if (index == -1)
        {
            emptySlot = GetNearestSlot(GameController.Instance.GetMousePosition2());
        }
        else
        {
            emptySlot = _groundSlots[index];
        }
        if (emptySlot == null)
        {
            NotifyManager.Instance.ShowNoSlotOnTheRoadNotify();
            return false;
        }
        // Every car spawns from CarRuns[0]; only the preview sprite set below gives it its level's
        // look.
        var newCar = Pool.Spawn(CarRuns[0].transform).GetComponent<CarRun>();
        newCar.transform.position = emptySlot.transform.position;
        emptySlot.Car = newCar;
        emptySlot.Car.Level = slot.CarData.Level;
        emptySlot.MenuSlot = slot;
        emptySlot.HideAvaibaleEffect();
        emptySlot.Car.GetComponentInChildren<SpriteRenderer>().sprite = slot.GetPreviewSprite();

        // Links both ways, so the saved car record and the menu item can each find the road slot.
        slot.CarData.SlotIndex = emptySlot.SlotIndex;
        slot.RunSlot = emptySlot;

        _listSlotsHascar.Add(emptySlot);

        GameController.Instance.NumCarInRoad ++;
        GameController.Instance.UpdateNumCarOnRoad();

        return true;
    }

    /// <summary>
    /// Frees the first ground slot whose MenuSlot matches. If none matches, nothing changes,
    /// including the road count.
    /// </summary>
    public void RemoveCar(MenuSlotItem slot)
    {
        foreach (var item in _groundSlots)
        {
            if (item.MenuSlot == slot)
            {
                Pool.Despawn(item.Car.transform);
                _listSlotsHascar.Remove(item);
                item.Car = null;
                item.MenuSlot = null;
                GameController.Instance.NumCarInRoad--;
                GameController.Instance.UpdateNumCarOnRoad();
                return;
            }
        }
    }

    public void ShowAvaiableEffect(bool isFly)
    {
        var nearest = GetNearestSlot(GameController.Instance.GetMousePosition2());

        // Every free slot shows its effect, but only the nearest one gets its renderer turned on.
        foreach (var item in _groundSlots)
        {
            if (item.Car == null)
            {
                item.ShowAvaibaleEffect(nearest == item);
            }
        }
    }

    public void HideAvaiableEffect(bool isFly)
    {
        foreach (var item in _groundSlots)
        {
            if (item.Car == null)
            {
                item.HideAvaibaleEffect();
            }
        }
    }

    /// <summary>
    /// Returns the first slot in list order that has no car, or null.
    /// </summary>
    private RunSlot GetEmplySlot(ref List<RunSlot> slots)
    {
        for (int i = 0, cnt = slots.Count; i < cnt; i++)
        {
            if (slots[i].Car == null)
            {
                return slots[i];
            }
        }

        return null;
    }

    public List<RunSlot> GetGroundList()
    {
        return _groundSlots;
    }

    public void ActiveCarLighting()
    {
        var cars = new List<CarRun>();
        foreach(var k in _listSlotsHascar)
        {
            cars.Add(k.Car);
        }
        // Sorts by level from high to low, then drops cars that are already lit, so cars[0] is the
        // highest-level unlit car. Example: levels 3, 7, 5 with 7 lit picks 5. Among equal levels,
        // Reverse puts the car placed later first.
        cars = cars.OrderBy(s => s.Level).Reverse().ToList();
        cars = cars.FindAll(s => !s.Lightning.enabled);
        if(cars.Count > 0)
        {
            cars[0].ActiveLighting();
            UiManager.Instance.ComboBar.AddPoints(2);
            MyAnalytics.Instance.LogCarGotX2();
            EffectPool.Pool.Spawn(EffectPool.Instance.X2TextEffect.transform).position = cars[0].transform.position + Vector3.up;
        }
    }
}
