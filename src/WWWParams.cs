/// <summary>
/// Holds compile-time string and number constants that other code reads to reach the game server's
/// API. Because they are const, their values are copied into the calling code when it is compiled,
/// so changing one means rebuilding every assembly that uses it. Each public endpoint holds its
/// full address as one literal rather than being built from the private prefix constants, so a host
/// change means editing every line. The survey address ends with an open query parameter, so a
/// value must be appended before use. The three float timings rise in order: response wait 10,
/// retry sending 30 and connection recheck 60.
/// </summary>
public static class WWWParams
{
    private const string serverURI = "https://game-server.example/";

    private const string releasePrefix = "https://game-server.example/api.php/";

    private const string surveyDebugPrefix = "http://debug-server.example/run/api.php/";

    public const string runSendingURL = "https://game-server.example/api.php/sendRuns";

    public const string shopSendingURL = "https://game-server.example/api.php/shop";

    public const string rankGettingURL = "https://game-server.example/api.php/getUserRank";

    public const string registerURL = "https://game-server.example/api.php/registerUser";

    public const string fbAddURL = "https://game-server.example/api.php/fbAddAccount";

    public const string popupURL = "https://game-server.example/api.php/getPopup";

    public const string fbShareURL = "https://game-server.example/api.php/fbShare";

    public const string billboardURL = "https://game-server.example/api.php/getBanners";

    public const string getDistanceStatURL = "https://game-server.example/api.php/getTotalDistance";

    public const string logoutURL = "https://game-server.example/api.php/logout";

    public const string installCheckerURL = "https://game-server.example/api.php/checkInstall";

    public const string changeInstallIDURL = "https://game-server.example/api.php/setInstallationId";

    public const string fbUpdateAccessToken = "https://game-server.example/api.php/fbUpdateAccessToken";

    public const string addCodeURL = "https://game-server.example/api.php/addCode";

    public const string buyURL = "https://game-server.example/api.php/Buy";

    public const string receiveURL = "https://game-server.example/api.php/ReceiveBuy";

    public const string getGameDataURL = "https://game-server.example/api.php/getGameData";

    public const string getDiamondsURL = "https://game-server.example/api.php/getUserDiamonds";

    public const string getUserDataURL = "https://game-server.example/api.php/getUserData";

    public const string reportFormRewardURL = "https://game-server.example/api.php/recFormAward";

    public const string getCompetition = "https://game-server.example/api.php/getCompetition";

    public const string getCompetitionAward = "https://game-server.example/api.php/getCompetitionAward";

    public const string sendUsedCaps = "https://game-server.example/api.php/updateCaps";

    public const string surveyURL = "https://survey-server.example/index/recform?user_id=";

    public const string eulaURL = "https://game-server.example/pl/Zasady-konkursu";

    public const string eventsServerUrl = "https://game-server.example/";

    public const float timeToRespond = 10f;

    public const float timeToRetrySending = 30f;

    public const float timeToRecheckForConnection = 60f;
}
