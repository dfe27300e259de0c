/*
 * Each late update either pins local z to zero or adds zOffset to the current local z, so the
 * shift repeats every frame.
 */
using UnityEngine;

/// <summary>
/// TNKのEffectを背景の前に置く
/// </summary>
public class BugFixTNK : ManagedUpdateMonoBehaviour
{
	public bool bZeroFix = false;
	public float zOffset = -3.0f;

	public override void ManagedLateUpdate()
	{
		if( bZeroFix == true )
		{
			transform.SetLocalZPos(0.0f);
		}
		else
		{
			transform.SetLocalZPos(transform.localPosition.z + zOffset);
		}
	}
}
