/*
 * Activates one of the two pencil bars at startup according to SettingsTheme.UseComplexColorbar
 * and forwards every bar operation to the matching singleton, so callers need not know which bar
 * is in use. Each call reads the flag afresh, so the flag is expected to keep the value it had
 * when Start activated the bar.
 */
using UnityEngine;
using UnityEngine.UI;

public class MainColorBarController : Singleton<MainColorBarController>
{
    [SerializeField]
    private GameObject simpleColorBar;
    [SerializeField]
    private GameObject complexColorBar;

    /// <summary>
    /// After Start exactly one bar is active and the other is deactivated.
    /// </summary>
    void Start()
    {
        if (SettingsTheme.UseComplexColorbar)
        {
            simpleColorBar.SetActive(false);
            complexColorBar.SetActive(true);
        }
        else
        {
            simpleColorBar.SetActive(true);
            complexColorBar.SetActive(false);
        }
    }

    /// <summary>
    /// If boolactive is false, the rainbowTool is removed from the pencil-tool-scroller. Or inserted if true.
    /// </summary>
    public void ActivateRainbowTool(bool boolActive)
    {
        if (SettingsTheme.UseComplexColorbar)
        {
            Singleton<ComplexColorbar>.Instance.ActivateRainbowTool(boolActive);
        }
        else
        {
            Singleton<SimpleColorbar>.Instance.ActivateRainbowTool(boolActive);
        }
    }

    public void ResetColorBar()
    {
        if (SettingsTheme.UseComplexColorbar)
        {
            Singleton<ComplexColorbar>.Instance.ResetColorBar();
        }
        else
        {
            Singleton<SimpleColorbar>.Instance.ResetColorBar();
        }
    }

    public void RebuildColorBar()
    {
        if (SettingsTheme.UseComplexColorbar)
        {
            Singleton<ComplexColorbar>.Instance.RebuildColorBar();
        }
        else
        {
            Singleton<SimpleColorbar>.Instance.RebuildColorBar();
        }
    }

    public void RegisterColorScrollPosition()
    {
        if (!SettingsTheme.UseComplexColorbar)
        {
            Singleton<SimpleColorbar>.Instance.RegisterColorScrollPosition();
        }
        else
        {
            Singleton<ComplexColorbar>.Instance.RegisterColorScrollPosition();
        }
    }
    public void ShowColorScrollExample()
    {
        // The coroutine is started on this controller, so it belongs to this object rather than to
        // the bar whose ScrollRect it drives.
        if (!SettingsTheme.UseComplexColorbar)
        {
            StartCoroutine(Singleton<SimpleColorbar>.Instance.ShowColorScrollExample());
        }
        else
        {
            StartCoroutine(Singleton<ComplexColorbar>.Instance.ShowColorScrollExample());
        }
    }
}
