using UnityEngine;

/// <summary>
/// 최초(Level Index : 0) 레벨 하나를 기준으로
/// 언락을 체크하는 객체
/// </summary>
public class LevelUnlocker
{
	/// <summary>
	/// 언락 상태를 갱신
	/// </summary>
	public void UpdateLevelLockingStatus()
	{
		// Only packages listed on the package scene are touched. Each level with levelIndex 0 is
		// unlocked and saved, even if it was already unlocked.
		CBUtility.SafeArrayForEach
		(
			Data.DataContainer<Data.Root>.Data.packageArray,
			(Data.Package package) =>
			{
				// 정식 스테이지가 아닌 것들은 넘긴다
				if( false == package.listedOnPackageScene ) return;
				
				for( int i = 0; i < package.levelArray.Length; ++i )
				{
					// 첫 레벨만 공개.
					if( 0 != package.levelArray[i].levelIndex ) continue;

					// 첫 스테이지를 언락 상태로!
					package.levelArray[i].record.isLocked = false;
					package.levelArray[i].SaveContext();
				}
			}
		);
	}
}
