/*
 * Maps world positions onto a row-major grid of integer terrain codes loaded from a numbered JSON
 * file, and picks a vertical move direction toward nearby code-1 cells. Initialize must run before
 * either query, since it sets the grid origin, the cell size and the code array they read.
 * OptimalMovestratum hands a column to FindApproachStratum, which returns 1, 3 or 0.
 */
using System.Collections.Generic;
using UnityEngine;

public class TerrainStratumData : MonoBehaviour
{

    [SerializeField]
	public struct StageTerrainData
	{
		public float point_top;
		public float point_bottom;
		public float point_left;
		public int pixel_height;
		public int pixel_width;
		public int[] pixelCodes;
	}
    
	Texture2D texture;
	Color[] colors;

	float stage_leftpoint;
	float stage_bottomPoint;
	float stageWidth;
	float stageHeight;
	float player_posx;
	float player_posy;
	float diff;
	int pixel_height;
	int pixel_width;
	int[] pixelCodes;
	public TerrainStratumData() { }

	public void Initialize(int number)
	{
		// The number is zero-padded to four digits, so 7 loads "json/TerrainStratumData0007.json".
		StageTerrainData data = JsonUtilityWrapper.LoadFromJson<StageTerrainData>("json/TerrainStratumData" + string.Format("{0:0000}", number) + ".json");

		// Cell size comes from the vertical extent only and serves both axes; top 10, bottom 0 and
		// 200 rows give 0.05 units per cell.
		diff = (data.point_top - data.point_bottom) / data.pixel_height;

		stage_leftpoint = data.point_left;
		stage_bottomPoint = data.point_bottom;

		pixel_height = data.pixel_height;
		pixel_width = data.pixel_width;
		pixelCodes = data.pixelCodes;
	}

	public int PlayerGetTerrainPixcel(float x, float y, int number)
	{
		// Casting to int truncates toward zero, so offsets between -1 and 0 cells land on cell 0.
		int pixcelx = (int)((x - stage_leftpoint) / diff);
		int pixcely = (int)((y - stage_bottomPoint) / diff);

		int pixcel = 0;
		// Positions outside the grid return 0.
		if (pixcelx >= 0 && pixcely >= 0 && pixcelx < pixel_width && pixcely < pixel_height)
		{
			pixcel = pixelCodes[pixel_width * pixcely + pixcelx];
		}
		
		return pixcel;
	}

	public int OptimalMovestratum(float pos_x, float pos_y, float range_x, float range_y)
	{
		int point_x = (int)((pos_x - stage_leftpoint) / diff);
		int point_y = (int)((pos_y - stage_bottomPoint) / diff);
		int point_range_x = (int)(range_x / diff);
		int point_range_y = (int)(range_y / diff);
		List<int> p_ApproachTypes = new List<int> { 1 };
		List<int> p_AvoidTypes = new List<int> { 4 };

		int nextStatum = 0;

		// Columns run from the position to the position plus the x range, excluding the last; rows
		// run from one below to one above, all clamped into the grid.
		int pos_left = Mathf.Clamp(point_x, 0, pixel_width - 1);
		int pos_right = Mathf.Clamp(point_x + point_range_x, 0, pixel_width - 1);
		int pos_buttom = Mathf.Clamp(point_y - 1, 0, pixel_height - 1);
		int pos_water = Mathf.Clamp(point_y + 1, 0, pixel_height - 1);

		for (int x = pos_left; x < pos_right; x++)
		{
			for (int y = pos_buttom; y <= pos_water; y++)
			{
				int index = pixel_width * y + x;

				if(pixelCodes[index] != p_AvoidTypes[0])//"avoid"と一致しない場所をチェック
				{
					// The search starts at this column but at the original row point_y, not the
					// scanned row y.
					nextStatum = FindApproachStratum(x, point_y, point_range_x, point_range_y, p_ApproachTypes, p_AvoidTypes);
					if(nextStatum != 0)
					{
						break;
					}
				}

				if (nextStatum != 0)
				{
					break;
				}
			}

			if (nextStatum != 0)
			{
				break;
			}
		}
		return nextStatum;
  }
    
	/// <summary>
	/// Walks columns rightward from x until a vertical scan meets code 1; returns 0 if none does,
	/// else 3 when the downward scan passed fewer cells than the upward, 1 when more, and on a tie
	/// 3 only if y is above the middle row.
	/// </summary>
	private int FindApproachStratum(int x, int y, int point_range_x, int point_range_y, List<int> p_ApproachTypes, List<int> p_AvoidTypes)
	{
		int buttom = 0;
		int water = 0;

		bool desitnationFound = false;
		int downCount = 0;
		int upCount = 0;

		do
		{
			buttom = Mathf.Clamp(y - 1, 0, pixel_height - 1);
			// With y 20 and range 10, rows 19 down to 15 are checked, then 21 up to 25.
			water = Mathf.Clamp(y - point_range_y / 2, 0, pixel_height - 1);
			downCount = 0;

			for(int buttomPos = buttom; buttomPos >= water; buttomPos--)
			{
				int checkPix = pixelCodes[pixel_width * buttomPos + x];
				
				if(p_AvoidTypes.Contains(checkPix))	//回避対象のピクセルならチェック終了
				{
					break;
				}
				if (p_ApproachTypes.Contains(checkPix))//接近対象のピクセルならチェック終了
				{
					desitnationFound = true;
					break;
				}
				// A count stops at the first code 4 or code 1 cell, so a scan meeting neither
				// counts its whole span.
				downCount++;
			}

			buttom = Mathf.Clamp(y + 1, 0, pixel_height - 1);
			water = Mathf.Clamp(y + point_range_y / 2, 0, pixel_height - 1);
			upCount = 0;

			for(int topPos = buttom; topPos <= water; topPos++)
			{
				int checkPix = pixelCodes[pixel_width * topPos + x];

				if(p_AvoidTypes.Contains(checkPix))	//回避対象のピクセルならチェック終了
				{
					break;
				}
				if (p_ApproachTypes.Contains(checkPix))//接近対象のピクセルならチェック終了
				{
					desitnationFound = true;
					break;
				}
				upCount++;
			}

			x++;
		} while (!desitnationFound && x < pixel_width);

		int nextStratum = 0;
		if (!desitnationFound)
		{
			return nextStratum;
		}

		if (downCount == upCount)
		{
			if (y > pixel_height / 2)
			{
				nextStratum = 3;
			}
			else
			{
				nextStratum = 1;
			}
		}
		else if (downCount < upCount)
		{
			nextStratum = 3;
		}
		else
		{
			nextStratum = 1;
		}
		return nextStratum;
	}


	
}
