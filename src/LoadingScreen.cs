using UnityEngine;

public class LoadingScreen : MonoBehaviour
{
    public static LoadingScreen Instance;

    [SerializeField]
    private GameObject panel;

    private void Awake()
    {
        Instance = this;
    }

    public void SetLoading(bool loading)
    {
        panel.SetActive(loading);
    }
}
