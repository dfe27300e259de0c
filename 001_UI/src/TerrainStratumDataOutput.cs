/*
 * Declares a serialized camera and terrain manager reference plus two data structs; nothing here
 * acts on them.
 */
using UnityEngine;


public class TerrainStratumDataOutput : MonoBehaviour
{


    public struct MaterialTextureData
    {
        public Texture MainTe;
        public Texture SubTex;
        public Texture BackBuffer;
        public Texture FrontTex;
    } 

    [SerializeField]
    public struct StageTerrainData
	{
		public float point_top;
		public float point_bottom;
		public float point_left;
		/// <summary>
		/// Cell codes here are strings, and there are no pixel dimensions.
		/// </summary>
		public string[] pixelCodes;
	}
    
    [SerializeField]
    public Camera targetTextureCamera;

    [SerializeField]
    public TerrainManager terrainManager;

    public MaterialTextureData[] materialTextureData;

}
