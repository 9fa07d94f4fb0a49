/*
 * Is one row in the package edit scene's two lists; containerType picks whether it shows a level
 * of the source (top) or destination (bottom) package. Each row draws a preview through
 * PackageEditCtrl. The row tints its background when its level is in the scene's toBeInsertedList
 * (top) or is the insertTarget (bottom). Top clicks build the selection (plain click, left Shift
 * range, left Command toggle), and a bottom click sets the insert position.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;
using Data;
using TMPro;
using Dradarex.UnityCommon;

public class PackageEditContainer : ScrollItem
{
    public int                  containerType	    = (int)CONTAINER_TYPE.NONE;
    public PackageEditSceneHandler sceneHandler     = null;
    public PackageEditCtrl          packageEditCtrl     = null;
	public Data.Level           level               = null;
    public Image sprBackground = null;
    public TextMeshProUGUI lblLevelNumber = null;

    public override void UpdateItemImpl(int index)
    {
        if (containerType == (int)CONTAINER_TYPE.TYPE_1) // Top
        {
            // index is a position in levelArray, whose length RefreshScrollSrc sets as the
            // scroll's maximum.
            level = sceneHandler.srcPackage.levelArray [index];
            packageEditCtrl.Set(level, sceneHandler, lblLevelNumber);



            bool isContain = sceneHandler.toBeInsertedList.Contains (level);
            SetColor (isContain);


        }
        else if(containerType == (int)CONTAINER_TYPE.TYPE_2) // Bottom
        {
            level = sceneHandler.dstPackage.levelArray [index];
            packageEditCtrl.Set (level, sceneHandler, lblLevelNumber);



            bool isContain = (sceneHandler.insertTarget == level);
            SetColor (isContain);

        }
    }

    public override float GetVirtualLength ( int index )
	{
        // Every row reports the same length, 220.
        return(220.0f);
	}

    public void HandleOnClickLevel()
    {
        if (level == null) {
            return;
        }

        if (containerType == (int)CONTAINER_TYPE.NONE) {
            return; 
        }


        if (containerType == (int)CONTAINER_TYPE.TYPE_1) { // Top
            this.HandleOnClickType1 ();


        } else { // Bottom
            this.HandleOnClickType2 ();
        }
    }

    void HandleOnClickType1()
    {
        if (UnityEngine.Input.GetKey (KeyCode.LeftShift)) {
            // A range needs exactly one level already selected. Example: with 3 selected, clicking
            // 7 selects 3 to 7, five levels in index order.
            if (sceneHandler.toBeInsertedList.Count != 1) {
                return;
            }

            int start = Mathf.Min(sceneHandler.toBeInsertedList[0].levelIndex, level.levelIndex);
            int end = Mathf.Max(sceneHandler.toBeInsertedList[0].levelIndex, level.levelIndex);

            sceneHandler.SetAllTopContainerAsInactive();
            sceneHandler.toBeInsertedList.Clear();
            for (int i = start; i < end + 1; i++)
            {
                sceneHandler.toBeInsertedList.Add(sceneHandler.srcPackage.levelArray[i]);
            }

            sceneHandler.UpdateAllTopContainer();

        } else if (UnityEngine.Input.GetKey (KeyCode.LeftCommand)) {

            if (sceneHandler.toBeInsertedList.Contains(level))
            {
                sceneHandler.toBeInsertedList.Remove(level);
                SetColor(false);
            }
            else
            {
                sceneHandler.toBeInsertedList.Add(level);
                SetColor(true);
            }
            
        } else {
            // Clears all highlights and the selection, then redraws every top row so each tint
            // matches the new single selection.
            sceneHandler.SetAllTopContainerAsInactive();
            sceneHandler.toBeInsertedList.Clear ();
            sceneHandler.toBeInsertedList.Add (level);
            sceneHandler.UpdateAllTopContainer ();
        }
    }

    void HandleOnClickType2()
    {
        // Only one bottom row stays tinted, the new target.
        sceneHandler.SetAllBottomContainerAsInactive();
        sceneHandler.insertTarget = level;

        SetColor(true);
    }


    public void SetColor(bool active)
    {
        // Both colors share RGB and differ only in alpha, so "off" makes the tint fully
        // transparent.
        sprBackground.color = active == true ? new Color(0.5f, 0.5f, 1, 1) : new Color(0.5f, 0.5f, 1, 0);
    }
}
