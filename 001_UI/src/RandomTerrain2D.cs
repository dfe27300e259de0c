/*
 * Builds a row of preview terrain chunks and, at start, the chunks near the camera, on top of
 * Terrain2D. Each chunk owns three control point steps, so chunk starts sit at control point
 * indices 0, 3, 6 and so on. Adding a chunk meshes the one before it. It also remeshes a chunk
 * changed by mode enforcement, and remeshes all preview chunks when the height changes.
 */
using UnityEngine;

public class RandomTerrain2D : Terrain2D{

    public int previewCurves;

    public void SetPreviewCurves(int previewCurves){
        // Clamps to at least 1 before the cast, so 0 or -5 becomes 1.
        this.previewCurves = (int)(Mathf.Clamp(previewCurves, 1, Mathf.Infinity));
    }

    public override void ResetPreviewCurves()
    {
        base.ResetPreviewCurves();
        
        cap.enabled = false;
        front.height = 0;
        front.flatBotttom = true;

        AddPreviewCurves();
    }

    private void AddPreviewCurves(){
        AddPreviewCurve(0);
        for(int i = 1; i < previewCurves; i++){
            // With previewCurves = 3 this adds curves at indices 0, 3 and 6.
            AddPreviewCurve(i * 3);
        }
    }

    private void AddPreviewCurve(int index){
        GenerateControlPointsForChunk(index);
        Terrain2D.Chunk chunk = CreateChunk();
        chunks.Add(chunk);

        // At index 0 there is no previous chunk, so no mesh is built here.
        if(index - 3 >= 0)
            AssignMesh2Chunk(index - 3, Createmesh(index - 3), front.sahredMaterial);

        //recalculate index of chunk if modes where enforced, recalculate mesh for curve ends
        int enforcedIndex ;
        if((enforcedIndex = EnforceMode(index)) != -1){
            // -1 means no mode was enforced; otherwise the point index is mapped to its chunk,
            // then times 3 back to that chunk's first point.
            int chunkIndex = GetChunkIndex(enforcedIndex) * 3;
            AssignMesh2Chunk(chunkIndex, Createmesh(chunkIndex), front.sahredMaterial);
        }

        if(UpdateHeight(index))
            UpdateAllPreviewChunkmeshes();
    }

    public override void OnAwake()
    {
        base.OnAwake(); 
        // Seeds the origin point so the first chunk starts at local x = 0.
        controlPoints.Add(new Vector3(0,0,0));

    }

    public override void OnStart()
    {
        float chunkStart = 0;
        float chunkEnd = 0;
        int i;
        bool chunkInRange;

        //update camera bounds
        cacheLeftBorder = myCamera.transform.position.x - cameraWidth * 2;
        cacheRightBorder = myCamera.transform.position.x + cameraWidth * 2;

        //add all curves in camera view
        for(i = 0; i < controlPoints.Count-3; i += 3){
            chunkInRange = false;
            chunkStart = transform.position.x + controlPoints[i].x;
            chunkEnd = transform.position.x + controlPoints[i+3].x;

            // The break relies on control points rising in x, so later chunks start even further
            // right.
            if(chunkEnd < cacheLeftBorder)
                continue;
            else if(chunkStart > cacheRightBorder)
                break;

            //check for left and right bound
            if(chunkStart > cacheLeftBorder && chunkStart < cacheRightBorder)
                chunkInRange = true;

            if(chunkEnd > cacheLeftBorder && chunkEnd < cacheRightBorder)
                chunkInRange = true;

            if(chunkInRange){
                GenerateControlPointsForChunk(i);
                AddCurve(i);
            }
        }

        //add curve on position 0 if no one else was added
        if(i == 0){
            GenerateControlPointsForChunk(i);
            AddCurve(i);
        }
    }

    protected override void GenerateControlPointsForChunk(int controlPointsIndex)
    {   
        base.GenerateControlPointsForChunk(controlPointsIndex);
	}
}
