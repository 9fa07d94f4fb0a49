/*
 * Local push for the seven-day attendance reward. Register takes the next claimable day from the
 * attendance data, copies that day's push title and message from the reward table into the
 * notification, and then calls the base LocalPush registration. A negative day still registers,
 * using the second table entry. A day beyond the table length registers nothing.
 */
using Data;
using UnityEngine;
using System;
using PriveLio;
using PriveLio.Diagnostics;

public class SevenDayRewardLocalPush : LocalPush
{
	public SevenDayRewardLocalPush( string key, string title, string message, float seconds ) : base( key, title, message, seconds )
	{
	}

	public override void Register()
	{
		// 오늘 받을 수 있는 일차
		int nextDay = LocalDataCenter.attendance.GetNextDay();
		// 모든 날짜를 돌았다? - 편법으로 강제 등록
		if ( nextDay < 0 )
		{
			// This fixed index does not depend on nextDay, so the table must hold at least two
			// entries.
			SevenDayRewardPerDay perDay = Data.DataContainer<Data.Root>.Data.sevenDayReward.rewardArray[1];

			Set( perDay.pushTitle, perDay.pushMessage );

			base.Register();

			Debugger.Log
			(
				"SevenDayRewardLocalPush.ForcedRegister:Success. nextDay : " + nextDay + "\n" +
				"contents\n" +
				"key:" + key + "\n" +
				"title:" + title + "\n" +
				"message:" + message + "\n" +
				"time:" + DateTime.Now.AddSeconds( seconds ).ToString("yy-MM-dd")
			);

			return;
		}

		// 푸시를 등록할 수 있는 기간이 지났다?
		if ( nextDay > Data.DataContainer<Data.Root>.Data.sevenDayReward.rewardArray.Length )
		{
			Debugger.Log( "SevenDayRewardLocalPush.Register:false. nextDay : " + nextDay );

			return;
		}

		// 강제로 오늘로 설정
		nextDay -= 1;

		// 푸시 메시지 세팅
		{
			SevenDayRewardPerDay perDay = Data.DataContainer<Data.Root>.Data.sevenDayReward.rewardArray[nextDay];

			// Set must run before base.Register so the scheduled push carries this day's text.
			Set( perDay.pushTitle, perDay.pushMessage );
		}

		Debugger.Log
		(
			"SevenDayRewardLocalPush.Register:Success. nextDay : " + nextDay + "\n" +
			"contents\n" +
			"key:" + key + "\n" +
			"title:" + title + "\n" +
			"message:" + message + "\n" +
			"time:" + DateTime.Now.AddSeconds( seconds ).ToString("yy-MM-dd")
		);

		base.Register();
	}
}
