public enum GameState
{
    MainMenu,
    InGame,
    GameOver,
    Death,
    CurrencyShop,
    Reward
}
