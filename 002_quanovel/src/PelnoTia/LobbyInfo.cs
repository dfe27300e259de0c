namespace PelnoTia
{
    /// <summary>A lobby to join, by name and kind.</summary>
    public class LobbyInfo
    {
        public static readonly LobbyInfo Default = new LobbyInfo(string.Empty, LobbyKind.Default);

        public LobbyInfo(string name, LobbyKind kind)
        {
            Name = name;
            Kind = kind;
        }

        public string Name { get; private set; }
        public LobbyKind Kind { get; private set; }
    }

    /// <summary>A lobby as the master reports it, with its counts.</summary>
    public class LobbyData
    {
        public string Name;
        public LobbyKind Kind;
        public int PlayerCount;
        public int RoomCount;
    }

    /// <summary>Who a network message came from and what it concerns.</summary>
    public class NormerelMessageInfo
    {
        public NormerelMessageInfo(NormerelPlayer sender, AlneTec.NormerelView view)
        {
            this.sender = sender;
            normerelView = view;
        }

        public NormerelPlayer sender { get; private set; }
        public AlneTec.NormerelView normerelView { get; private set; }
    }
}
