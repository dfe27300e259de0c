/*
 * Shared base for the player and game-entry scenes, holding the fade states, the character model
 * pose values and a routine that prepares a GameEntryCharacter for display.
 */
using PelnoTia;
using UnityEngine;

public class PlayerAndGameEntrySceneBase : PelnoTia.MonoBehaviour
{
	protected enum State
	{
		Init,
		FadeIn,
		Wait,
		FadeOut,
	};

	protected readonly Vector3 ModelSelectCharaPos = new Vector3( 47.5f, 125.5f, 0.0f );
	protected readonly Vector3 ModelBuyCharaPos = new Vector3( 47.5f, 123.0f, 0.0f );
	protected readonly Quaternion ModelSelectCharaRot = Quaternion.Euler( 0.0f, 180.0f, 0.0f );
    protected const float ModelCharaPosXAspect4_3 = 50.5f;


	/// <summary>
	/// Disables BugFixWW, sets bZeroFix on BugFixTNK and hides any child named "headlight". Each
	/// change is applied only when that child exists.
	/// </summary>
	protected void AdjustGameEntryCharacter( GameEntryCharacter inChara )
	{
		BugFixWW _bugFixWW = inChara.transform.GetComponentInChildren<BugFixWW>();
		if( _bugFixWW )
		{
			_bugFixWW.enabled = false;
		}

		BugFixTNK _bugFixTNK = inChara.transform.GetComponentInChildren<BugFixTNK>();
		if( _bugFixTNK )
		{
			_bugFixTNK.bZeroFix = true;
		}

		// headlightGameObject
		GameObject _goHeadlight = inChara.gameObject.FindGameObjectInChildren( "headlight", true );
		if( _goHeadlight )
		{
			_goHeadlight.gameObject.SetActive( false );
		}
	}


}
