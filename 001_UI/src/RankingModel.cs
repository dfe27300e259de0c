/// <summary> A finished car on the result screen. </summary>
public class RankingModel
{
	public string name;
	public float goalTime;
	public bool isOwnPlayer;
	public int machineId;
	public int machineColor;
}
