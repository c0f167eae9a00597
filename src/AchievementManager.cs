/*
 * Keeps the list of achievement items, adds progress to them, marks them open or done, queues
 * finished ones for the on-screen popup, and saves the whole list with BinaryFormatter. Awake
 * restores the list from the save file before other scripts ask for items. OnDestroy or
 * SaveAchievementFile writes it back. Progress flows from AddValuesAchievement through
 * AddValuesAchievementToDict to ChackOpenAchievement. IsNeedShowAchievement then decides whether
 * GameAchievementManager gets the item's OpenImageName, and IsDoneAllAchievement grants "Yokozuna"
 * once enough other items are done.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;

public class AchievementManager : MonoBehaviour {

    public static AchievementManager Instance;

    public List<AchievementManagerItem> AchievementList = new List<AchievementManagerItem>();
    public bool zmin;
    //not items
    public Dictionary<string, int> AchievementDict = new Dictionary<string, int>();
    public bool CanHaveAchievementItemsSaves;


	void Awake () {
        Instance = this;

      // The loaded list replaces the one assigned in the Inspector; without a save file the
      // Inspector list is kept.
      string path = Application.persistentDataPath + "/" + "achievementitems" + ".dat";
      if (File.Exists(path))
      {
        AchievementList = new List<AchievementManagerItem>(LoadAchievementItems("achievementitems"));
      }
    }


    void Start () {
        DontDestroyOnLoad(this.gameObject);
    }
	

    /// <summary>
    /// Returns true at most once per item: the first call after the item is done clears NeedShow,
    /// so later calls return false until ResetItemsValue sets it again.
    /// </summary>
    private bool IsNeedShowAchievement(string index)
    {
        AchievementManagerItem ami = GetAchievementForIndex(index);
        if (ami.NeedShow && ami.IsDone)
        {
            ami.NeedShow = false;
            return true;
        }

        return false;
    }

    /// <summary>
    /// Adds progress without going through IsNeedShowAchievement, so no popup is queued and
    /// NeedShow keeps its value.
    /// </summary>
    public void AddValuesMarketAchievement(string index, int val)
    {
        AchievementManagerItem ami = GetAchievementForIndex(index);
        AddValuesAchievementToDict(ami.Index, val);
        IsDoneAllAchievement();
    }

    public void AddValuesAchievement(string index, int val)
    {
        AchievementManagerItem ami = GetAchievementForIndex(index);
        AddValuesAchievementToDict(ami.Index, val);
        if (IsNeedShowAchievement(ami.Index))
        {
            GameAchievementManager.Instance.AllAchievementNeedShow.Add(ami.OpenImageName);          
                GameAchievementManager.Instance.ShowAchiev();

            IsDoneAllAchievement();
        }
    }
    public void IsDoneAllAchievement()
    {
        // The target is the list size minus one, so the check passes only when exactly one item is
        // not done; with 10 items it fires at exactly 9 done.
        int count = AchievementList.Count - 1;
        int doneCount = 0;
        for (int i = 0; i < AchievementList.Count; i++)
        {
            AchievementManagerItem item = AchievementList[i];
            if(item.IsDone)
            {
                doneCount++;
                
            }
        }

        if(doneCount == count)
        {
            AchievementManagerItem ami;
            ami = GetAchievementForIndex("Yokozuna");
            if (!ami.IsDone)
            {
                // This re-enters AddValuesAchievement, which can call back here; once "Yokozuna"
                // is done the done count exceeds the target, so the nested check does nothing.
                AddValuesAchievement(ami.Index, 1);
            }
        }
    }

    //Выполнеие открытие ачивки (при уничтожении объекта не должно уничтожать, а позже сохраняться для быстрого доступа)
    private void AddValuesAchievementToDict(string index, int val)
    {
        
        //обяхательно проверка на завершонность достижения
        AchievementManagerItem ami = GetAchievementForIndex(index);
        // Both branches add val to the item's progress, but the dictionary keeps only the val from
        // the first call for each index; later calls leave its entry unchanged.
        if (AchievementDict.ContainsKey(index))
        {
            ami.CurrentProgress += val;
            ChackOpenAchievement(ami.Index);
        }
        else
        {
            //словарь будет добавлять ачивки постоянно после запуска игры
            AchievementDict.Add(index, val);
            ami.CurrentProgress += val;
            ChackOpenAchievement(ami.Index);
        }
    }



    public void ResetItemsValue()
    {
        for(int i = 0; i < AchievementList.Count; i++)
        {
            AchievementManagerItem item = AchievementList[i];
            item.CurrentProgress = 0;
            item.IsOpen = false;
            item.IsDone = false;
            item.NeedShow = true;
        }
    }

    /// <summary>
    /// Linear search by exact, case-sensitive Index that returns null when no item matches; callers
    /// here read fields of the result directly.
    /// </summary>
    public AchievementManagerItem GetAchievementForIndex(string Index)
    {
        AchievementManagerItem req = null;
        foreach (AchievementManagerItem ami in AchievementList)
        {
            if (Index == ami.Index)
            {
                req = ami;
                break;
            }
        }

        return req;
    }

    /// <summary>
    /// Multiply items open as soon as progress reaches 1 but are done only at FinalProgress:
    /// FinalProgress 5 with progress 3 gives IsOpen true and IsDone false. This method only sets
    /// flags, never clears them.
    /// </summary>
    public AchievementManagerItem ChackOpenAchievement(string index)
    {
        AchievementManagerItem ami = GetAchievementForIndex(index);

        //разблкировано ачивки типа множитель
        if (ami.CurrentProgress >= 1 && ami.AchievementType == AchievementManagerItem.AchievType.Multiply)
        {
            ami.IsOpen = true;
        }

        if (ami.CurrentProgress >= ami.FinalProgress)
        {
            ami.IsOpen = true;
            ami.IsDone = true;
        }
        return ami;
    }


  private List<AchievementManagerItem> LoadAchievementItems(string fileName)
  {
   
    try
    {
      string path = Application.persistentDataPath + "/" + fileName + ".dat";

      if (File.Exists(path))
      {
        CanHaveAchievementItemsSaves = true;
        /* 	Read the file	*/
        BinaryFormatter bf = new BinaryFormatter();
        using FileStream file = File.Open(path, FileMode.Open);
        List<AchievementManagerItem> items = (List<AchievementManagerItem>)bf.Deserialize(file);
        file.Close();
          return items;
      }
      else
        CanHaveAchievementItemsSaves = false;
    }
    catch (System.Exception e)
    {
      Debug.LogWarning("ProblemWithLoadMarketItems", this);
      Debug.Log(e.Message);
    }
    return null;
  }

    /// <summary>
    /// DontDestroyOnLoad keeps the object across scene loads, so this save normally runs when the
    /// application closes.
    /// </summary>
    void OnDestroy()
    {
        SaveAchievementToFile("achievementitems");
    }
    public  void SaveAchievementFile()
    {
        SaveAchievementToFile("achievementitems");
    }

    private  void SaveAchievementToFile(string fileName)
    {
        try
        {
            string path = Application.persistentDataPath + "/" + fileName + ".dat";
            BinaryFormatter bf = new BinaryFormatter();
            using FileStream file = File.Exists(path) ? File.Open(path, FileMode.Open) : File.Create(path);
            bf.Serialize(file, AchievementList);
            file.Close();
        }
        catch (System.Exception e)
        {
            Debug.LogWarning("ProblemWithSaveMarketItems", this);
            Debug.Log(e.Message);
        }
    }

}
