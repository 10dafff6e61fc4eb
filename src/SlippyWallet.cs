/*
 * Holds the cube currency in a singleton, stored in PlayerPrefs. It loads the balance in Start and
 * credits reward-ad payouts. Each change is saved and shown on the main menu panel.
 */
using DraraLix.Core;
using UnityEngine;

public class SlippyWallet : MonoBehaviour
{
    public static SlippyWallet Instance;

    public bool firstSkin;

    [SerializeField, ReadOnly]
    private int cubes;
    public int Cubes { get { return cubes; } private set { cubes = value; } }


    private void Awake() {
        Instance = this;
    }

    private void Start() {
        // PlayerPrefs.GetInt returns 0 when the key is missing, so a first launch starts with no
        // cubes.
        Cubes = GetGCubes();
        EventContainer.Instance.OnRewardAdComplete += OnRewardAdComplete; 
    }

    private void OnRewardAdComplete(int rewardAmount)
    {
        // Ad rewards are credited only in the Death or CurrencyShop state and are dropped in any
        // other.
        if(EventContainer.Instance.CurrentState == GameState.Death || EventContainer.Instance.CurrentState == GameState.CurrencyShop)
            AddCubes(rewardAmount);
    }

    public void AddCubes(int amount) {
        // While firstSkin is true the balance stays the same but is still saved and shown. A
        // negative amount deducts from it.
        if(!firstSkin) {
            Cubes += amount;
        }
        
        SaveGCubes(Cubes);

        // The UI refresh runs only when the MainMenu panel is a UIMainMenu.
        var mainMenu = UIController.Instance.GetPanel(GameState.MainMenu) as UIMainMenu;
        if (mainMenu != null)
        {
            mainMenu.UpdateGCubes(Cubes);
        }
    }

    public void SaveGCubes(int amount) {
        PlayerPrefs.SetInt("OMGTRNH", amount);
    }

    public int GetGCubes() {
        return PlayerPrefs.GetInt("OMGTRNH");
    }

    
}
