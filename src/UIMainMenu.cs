using UnityEngine;
using UnityEngine.UI;

public class UIMainMenu : MonoBehaviour
{
    [SerializeField]
    private Text gCubesText;

    public void UpdateGCubes(int amount)
    {
        gCubesText.text = amount.ToString();
    }
}
