/*
 * A scroll item that shows one cleared level per index, with a fixed length of 220.
 * GetAllClearedLevel walks every package page in order and collects each level whose record is
 * cleared. AboutUsPopupHandler uses the same list to set the scroll's item count.
 */
using UnityEngine;
using System.Collections.Generic;

public class ClearPuzzleContainer : ScrollItem
{
    public ClearedPuzzleCtrl clearedPuzzleCtrl;

    public override void UpdateItemImpl(int index)
    {
        // The list is rebuilt on each call; an index stays valid only while the set of cleared
        // levels matches the count given to the scroll.
        List<Data.Level> allClearedLevelList = GetAllClearedLevel();
        clearedPuzzleCtrl.Set(allClearedLevelList[index]);
    }

    public override float GetVirtualLength(int index)
    {
        return 220.0f;
    }

    public static List<Data.Level> GetAllClearedLevel()
    {
        List<Data.Level> resultLevelList = new List<Data.Level>();

        int pageCount = DataContainer<Data.Root>.Data.GetPackagePageCount();

        for (int i = 0; i < pageCount; i++)
        {
            Data.Package[] packageArray = DataContainer<Data.Root>.Data.GetPackageByPage(i);

            foreach (var pack in packageArray)
            {
                for (int j = 0; j < pack.levelArray.Length; j++)
                {
                    if (pack.levelArray[j].record.isCleared == true)
                    {
                        resultLevelList.Add(pack.levelArray[j]);
                    }
                }
            }
        }

        return resultLevelList;
    }



}
