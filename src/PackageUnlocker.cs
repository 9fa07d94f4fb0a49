using UnityEngine;
using System;
using Data;

/// <summary>
/// Neither method ever locks or un-clears a pack. They only set isCleared and clear isLocked.
/// </summary>
public class PackageUnlocker
{
	/// <summary>
	/// 팩 클리어 상태를 갱신
	/// </summary>
	public void UpdatePackageClearStatus()
	{
		System.Array.ForEach
		(
			Data.DataContainer<Root>.Data.packageArray,
			(Data.Package pack) =>
			{
				// 정식 스테이지가 아닌 것들은 넘긴다
				if( false == pack.listedOnPackageScene ) return;

				// 이미 클리어했다면 넘긴다
				if( pack.record.isCleared ) return;

				// A pack counts as cleared when every level is cleared, for example 12 of 12. An
				// empty levelArray gives 0 == 0 and counts as cleared. Packs already cleared are
				// skipped before counting.
				int starCount = 0;

				System.Array.ForEach
				(
					pack.levelArray,
					(Data.Level level) =>
					{
						if( level.record.isCleared ) starCount++;
					}
				);

				// 해당 팩의 별 갯수가 팩안의 레벨 갯수인가?
				if( starCount == pack.levelArray.Length )
				{
					// 팩 클리어!
					pack.record.isCleared = true;
					pack.SaveContext();
				}
			}
		);
	}

	/// <summary>
	/// 팩 언락 상태를 갱신
	/// </summary>
	public void UpdatePackageLockingStatus()
	{
		int totalStarCount = Data.DataContainer<Root>.Data.GetTotalStarCount();

		System.Array.ForEach
		(
			Data.DataContainer<Root>.Data.packageArray,
			(Data.Package pack) =>
			{
				// 정식 스테이지가 아닌 것들은 넘긴다
				if( false == pack.listedOnPackageScene ) return;

				// 언락조건을 사용하지 않고, 잠겨있었다?
				if( false == pack.unlockCondition.useIAPOrTime && pack.record.isLocked )
				{
					// 편의성을 위해 잠김 상태를 풀어주고..
					pack.record.isLocked = false;
					// Packs without an IAP or time condition are unlocked at once and skip the
					// checks below.
					pack.SaveContext();

					return;
				}

				UnityEngine.Debug.Log("pack.lock" + pack.name );

				// 언락에 사용할 IAP를 구매했나?
				bool isIAPUnlocked = false;
				// The IAP counts as bought whenever Wallet returns any entry for the pack's key.
				isIAPUnlocked = ( PriveLio.Wallet.Get( pack.GetIAPKey() ) != null );

				// 언락에 사용할 언락 패키지를 클리어했나?
				bool isUnlockPackageCleared = false;
				if( false == string.IsNullOrEmpty( pack.unlockCondition.unlockPackageName ) )
				{
					// An unknown package name counts as not cleared. This reads the isCleared flag
					// that UpdatePackageClearStatus sets.
					Data.Package unlockPackage = Data.DataContainer<Root>.Data.FindPackage(pack.unlockCondition.unlockPackageName);

					isUnlockPackageCleared = (unlockPackage != null && unlockPackage.record.isCleared );
				}

				// 언락 조건 충족
				if( isIAPUnlocked || isUnlockPackageCleared )
				{
					// 팩이 잠겨있다면 ( 잠겨있었다면 )
					if( pack.record.isLocked )
					{
						// The pack is saved only when its lock actually changes.
						PriveLio.Diagnostics.Debugger.Log( "package is unlocked : " + pack.packageName );

						// 언락 상태로
						pack.record.isLocked = false;
						pack.SaveContext();
					}
				}
			}
		);
	}
	
}
