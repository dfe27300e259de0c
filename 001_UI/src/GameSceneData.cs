/*
 * Holds the state of one game as a singleton that is created on first use: character and player
 * lists, the player's item ids with a reactive count, coin and game-time properties, and gear and
 * prize settings. Callers set the player and time property and seed items through
 * DoNotForgetToSetField, then add and remove items, and each change keeps itemCountProperty equal
 * to itemList's size. Dispose empties the lists and drops the instance, so the next Instance
 * access builds a fresh object.
 */
using System.Collections.Generic;
using System.Linq;
using UniRx;

public class GameSceneData : Disposable
{

    // singleton
    private static GameSceneData instance;
    public static GameSceneData Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new GameSceneData();
            }
            return instance;
        }
    }

    /// <summary>
    /// Only Instance can construct this; rankingModels is the only list created here, while the
    /// others come from field initializers.
    /// </summary>
    private GameSceneData()
    {
        rankingModels = new List<RankingModel>();
    }

    // ゲームに参加しているキャラ一覧
    public readonly List<EntityCharacter> allCharacters = new List<EntityCharacter>();
    public readonly List<EntityCharacter> allPlayers = new List<EntityCharacter>();
    public readonly List<int> itemList = new List<int>();
    public readonly List<EntityCharacter> orderedCharacters = new List<EntityCharacter>();
    public List<RankingModel> rankingModels;
    public readonly List<EntityCharacter> orderedPlayers = new List<EntityCharacter>();
    public readonly ReactiveProperty<int> coinProperty = new ReactiveProperty<int>(0);
    public readonly ReactiveProperty<int> itemCountProperty = new ReactiveProperty<int>(0);

    public PCharacter player;

    public ReactiveProperty<float> gameTimeProperty; // 経過時間
    // シングルルーム内で使用
    // 誰のローカルモンビットなのか特定するためのフィールド
    public int offlineNormerelViewID;
    public int selectedMachineId;
    public SpriteLoader hudMarkerSpriteLoader;
    public SpriteLoader itemSpriteLoader;
    public SpriteLoader dropItemSpriteLoader;
    public GearMaxSpeedRatioModel[] gear5models;
    public GearMaxSpeedRatioModel[] gear3models;
    public GearMaxSpeedRatioModel[] automodels;
    public GearSpeedPenaltyModel[] gearSpeedPenaltyModels;
    public GearChisouPenltyModel[] gearChisouPenaltyModels;
    public bool isOfflineSinglePlayMode = true;
    public bool isReadyToStart;
    public float gameStartTime;
    public PlayerDistanceModel playerDistanceModel;
    public PitBoundModel pitBoundModel;
    public float goalPositionX;
    public int[] goalPrizeCoinSetting_Solo;
    public int[] goalPrizeCoinSetting_Multi;
    public int[] goalFirstPrizeCoinSetting;

    public override void Dispose()
    {
        base.Dispose();
        allCharacters.Clear();
        itemList.Clear();
        orderedCharacters.Clear();
        rankingModels.Clear();
        allPlayers.Clear();
        orderedPlayers.Clear();
        // References taken earlier still point at this disposed object and its emptied lists.
        instance = null;
    }

    public void DoNotForgetToSetField(
      PCharacter player,
      ReactiveProperty<float> gameTimeProperty,
      IEnumerable<int> itemlist,
      IEnumerable<int> ncpItemList)
    {
        this.player = player;
        this.gameTimeProperty = gameTimeProperty;
        // Items are appended rather than replacing the list, so a second call adds the same ids
        // again.
        AddItems(itemlist);
    }

    public void AddItems(IEnumerable<int> itemids)
    {
        itemList.AddRange(itemids);
        // The count rises by every id, duplicates included: adding {3, 3, 5} raises it by 3.
        itemCountProperty.Value += itemids.Count();
    }

    public void AddItem(int itemid)
    {
        itemList.Add(itemid);
        itemCountProperty.Value++;
    }

    public void RemoveItem(int itemid)
    {
        if (itemList.Contains(itemid))
        {
            // List.Remove drops only the first match, so with {3, 3} removing 3 leaves one 3 and
            // the count falls by 1; an absent id changes nothing.
            itemList.Remove(itemid);
            itemCountProperty.Value--;
        }
    }
}
