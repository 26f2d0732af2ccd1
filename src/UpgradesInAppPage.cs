using UnityEngine;

/// <summary>
/// The upgrades offer that the menu opens on every fifth visit.
/// </summary>
public class UpgradesInAppPage : MonoBehaviour
{
    public static UpgradesInAppPage instance;

    [SerializeField]
    private GameObject panel;

    void Awake()
    {
        instance = this;
    }

    public void Open()
    {
        panel.SetActive(true);
    }
}
