/*
 * Drives a paged message sequence. The caller sets Type, Level, Rank, Msg and MsgEnd, and the view
 * receives the same reactive property objects. Each Next click advances Msg until it passes
 * MsgEnd, and then onEnd is raised. Skip only raises onClickSkip and leaves the response to the
 * caller.
 */
using System;
using System.Collections;
using UnityEngine.Events;
using MysteryTourStage;
using UniRx;

namespace UI
{

public class UIGameFlowController : UIController<UIGameFlowView>
{
	/// <summary>
	/// Rows are indexed by level and columns by rank. Row lengths differ, so SetMsgEnd needs a rank
	/// that fits its row; for example, Level 2 with Rank 1 gives 7.
	/// </summary>
	readonly static int[][] MSG_END = new int[][] {
		new int[]{ 1 },
		new int[]{ 6, 0, 2 },
		new int[]{ 0, 7, 2 },
		new int[]{ 0, 5, 2 },
		new int[]{ 0, 4, 0 },
		new int[]{ 0, 1 }
	};

	UniRx.ReactiveProperty<int> levelProperty = new UniRx.ReactiveProperty<int>(1);
	UniRx.ReactiveProperty<int> rankProperty = new UniRx.ReactiveProperty<int>(0);
	UniRx.ReactiveProperty<int> msgProperty = new UniRx.ReactiveProperty<int>(1);
	UniRx.ReactiveProperty<int> msgEndProperty = new UniRx.ReactiveProperty<int>(5);

	public eGameFlowType Type { get; set; }

	public int Level {
		get {
			return levelProperty.Value;
		}
		set {
			levelProperty.Value = value;
		}
	}

	public int Rank {
		get {
			return rankProperty.Value;
		}
		set {
			rankProperty.Value = value;
		}
	}

	public int Msg {
		get {
			return msgProperty.Value;
		}
		set {
			msgProperty.Value = value;
		}
	}

	public int MsgEnd {
		get {
			return msgEndProperty.Value;
		}
		set {
			msgEndProperty.Value = value;
		}
	}

	public void SetMsgEnd() {
		MsgEnd = MSG_END [levelProperty.Value] [rankProperty.Value];
	}

	public UnityEvent onClickSkip;
	public UnityEvent onEnd;

	protected override IEnumerator Show ()
	{
		view.Show (new UIGameFlowView.Model {
			type = Type,
			levelProperty = levelProperty,
			rankProperty = rankProperty,
			msgProperty = msgProperty,
			msgEndProperty = msgEndProperty,
			onButtonNextClicked = OnButtonNextClicked,
			onButtonSkipClicked = OnButtonSkipClicked
		});
		yield break;
	}

	void OnButtonNextClicked()
	{
		++msgProperty.Value;
		// Fires on every click once Msg exceeds MsgEnd. For example, Msg 1 with MsgEnd 1 ends
		// after one click, when Msg becomes 2.
		if( msgProperty.Value > msgEndProperty.Value && onEnd != null )
		{
			onEnd.Invoke();
		}
	}

	void OnButtonSkipClicked()
	{
		if( onClickSkip != null )
		{
			onClickSkip.Invoke ();
		}
	}
}

}
