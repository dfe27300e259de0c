/*
 * A Unity ScriptableObject asset that holds one string, saveAuthID, which is serialized but hidden
 * in the inspector.
 */
using UnityEngine;
using System;
using System.Collections.Generic; // List<>

using mrs;
using quanovel.STREAM;
using quanovel.STREAM.BINARY;
using quanovel.OPERATION;


namespace PelnoTia
{
    [Serializable]
    public class AuthenticationCode : ScriptableObject
    {
		[SerializeField, HideInInspector]
		public string saveAuthID;
    }

}
