/*
 * Drives the minimap preview of a level on top of PuzzleCtrl. LoadLevel loads the preview board
 * and creates one DotObject per dot. PostProcessOfLoadLevel then creates minimap line objects and
 * colours the dots, which needs those DotObjects, so the two must run in that order. Input
 * registration is replaced by an empty method, and leaving or clearing destroys the board instead
 * of resetting it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MiniCtrl : PuzzleCtrl
{
	public Sprite[]                 SpecialBackImage;
	public Sprite[]                 BackImage;
	public Sprite[]                 BackImageWhite;
	public GameObject               objMiniboardBackImage;
	public GameObject               objMiniboardBackImageWhite;
	/// <summary>
	/// Set by LoadLevel. It is true when levelIndex is a positive multiple of 4 (4, 8, ...), and
	/// then the background comes from SpecialBackImage.
	/// </summary>
	private bool                    isSpecialLevel = false;
	
	//Use Editer Mode [s]
	public bool     isEditerUsed = false;
	//Use Editer Mode [e]
	
	protected override void RegisterEvent(PuzzleEventTrigger.EventTriggerDel[] onPointerDownArray = null, PuzzleEventTrigger.EventTriggerDel[] onDragArray = null, PuzzleEventTrigger.EventTriggerDel[] onPointerUpArray = null)
	{
	}

	public override void LoadLevel(Data.Level level, bool animation = false)
	{
		var levelIdx = level.levelIndex % 4;
		// 미니맵 전용
		if(level.levelIndex > 0 && levelIdx == 0)
		{
			 isSpecialLevel = true;
		}
		else
		{
			 isSpecialLevel = false;
		}

		board.LoadPreviewOfLevel(level);

		this.CreateDotObject(this.board.dotArray);
	}

	public override void PostProcessOfLoadLevel(bool animation = false)
	{
		this.MinimapCreateLineObject(this.board.allLineList, false);
		this.UpdateActiveOfDot(false);
	}
	
	//미니맵은 리셋팟에 안들어 간다.
	public override void ProcessLeaveOrClear ()
	{
		//hint. 다음 스테이지로 넘어갔다가 되돌리기로 다시 돌아오면 다시 셋팅되도록 강제 제거
		board.Destroy();
	}

	/// <summary>
	/// Board UI setup is skipped for the minimap.
	/// </summary>
	protected override void SetBoardUI(Data.Level level) { }
	
	//보드 객체의 색상을 결정
	protected override void UpdateActiveOfDot(bool animation)
	{
		// Every dot is first reset to the plain minimap look, then each line recolours its two
		// dots. A dot on several lines therefore ends with the colour of the last such line in
		// allLineList.
		var usedDotDic	= new Dictionary<Dot, bool>();
		// Seven slots, so every line's ColorIndex must be between 0 and 6.
		var colorCount = new int[7];
		
		// 초기에 전체 미니보드를 흰색으로 활성화
		CBUtility.ForEach2D<Dot>(board.dotArray, delegate(Dot dot)
		{			
            dot.dotObject.ShowMinimapDot();
		});

		for (int index = 0; index < this.board.allLineList.Count; index++)
		{
			var line = this.board.allLineList[index];
			if (!usedDotDic.ContainsKey(line.dot1))
			{
				usedDotDic.Add(line.dot1, true);
			}
			if (!usedDotDic.ContainsKey(line.dot2))
			{
				usedDotDic.Add(line.dot2, true);
			}
			
			if(!isEditerUsed)
			{
				
				//배경 체크 [s]
				colorCount[line.ColorIndex]++;
				
				// The background takes the most frequent colour so far. The strict > keeps the
				// lower index on a tie: two lines each of colours 2 and 3 pick 2. It is recomputed
				// after every line, so the final image reflects all lines; with no lines the
				// background is left as it was.
				var maxCount = 0;
				var maxColor = 0;
				for( int colorIdx = 0; colorIdx < colorCount.Length; ++colorIdx )
				{
					if( colorCount[colorIdx] > maxCount )
					{
						maxColor = colorIdx;
						maxCount = colorCount[colorIdx];
					}
				}
				
				if( isSpecialLevel == false )
				{
					if( objMiniboardBackImage != null )
					{
						objMiniboardBackImage.GetComponent<Image>().sprite = BackImage[maxColor];
						objMiniboardBackImageWhite.GetComponent<Image>().sprite = BackImageWhite[maxColor];
					}
				}
				else
				{
					if( objMiniboardBackImage != null )
					{
						objMiniboardBackImage.GetComponent<Image>().sprite = SpecialBackImage[maxColor];
						objMiniboardBackImageWhite.GetComponent<Image>().sprite = BackImageWhite[maxColor];
					}
				}		
				//배경 체크 [e]
			}
			
			line.dot1.dotObject.ShowMinimapUsedDot(line.ColorIndex);
            line.dot2.dotObject.ShowMinimapUsedDot(line.ColorIndex);
		}			
	}

	protected override void SetLineObjectShape(LineObject lineObject)
	{
		lineObject.ShowMinimapLine();
	}
	
	/// <summary>
	/// Cells are 95 units while a side has at most five dots; beyond that the side is fixed at 475,
	/// split evenly, so seven columns give about 67.9 each.
	/// </summary>
	protected override void CreateDotObject(Dot[,] dotArray2d)
	{
		var originalHeight = dotArray2d.GetLength(0);
		var originalWidth = dotArray2d.GetLength(1);
		var cellHeight = 95f;
		if (originalHeight > 5)
		{
			cellHeight = (475f / originalHeight);
		}
		var cellWidth = 95f;
		if (originalWidth > 5)
		{
			cellWidth = (475f / originalWidth);
		}
		
		// The array is indexed [row, column]; sibling order has to follow row-major order so that
		// the GridLayoutGroup places each dot in its cell.
		grid.constraintCount = originalWidth;
		grid.cellSize = new Vector2(cellWidth, cellHeight);
		grid.spacing = Vector2.zero;
		
		var hierarchyIndex = 0;
		for (int row = 0; row < originalHeight; row++)
		{
			for (int column = 0; column < originalWidth; column++)
			{
				// The alias is the flat index followed by [column,row]: row 1, column 2 on a width
				// of 5 gives "DotObject[7] ( [2,1] )".
				var dotObject = DotObject.GetOrCreateItem( string.Format("DotObject[{0}] ( [{1},{2}] )", row * originalWidth + column , column, row ), rtfmGrid ); //ugui 핵심 조치
				dotObject.TfmCached.SetSiblingIndex( hierarchyIndex );
				++hierarchyIndex;
				
				// Links both ways; DotObject.Abandon relies on the dot side of this link to
				// unlink.
				dotArray2d[row, column].dotObject = dotObject;
				dotObject.dot = dotArray2d[row, column];
			}
		}
	}
}
