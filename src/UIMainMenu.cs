/*
 * On Start, writes the wallet's GCubes count into a text field; UpdateGCubes rewrites it later.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIMainMenu : MonoBehaviour
{
    [SerializeField]
    private Text gCubesText;

    private void Start()
    {
        UpdateGCubes(SlippyWallet.Instance.GetGCubes());
    }

    public void UpdateGCubes(int amount)
    {
        gCubesText.text = amount.ToString();
    }
}
