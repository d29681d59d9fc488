/*
 * Drives the main menu side bar, where each button opens one tab and highlights its own gold leaf
 * and label, using the same index in all three arrays.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using TMPro;

public class MainMenuController : MonoBehaviour
{
    private bool isSideBarOpen;
    public GameObject sideBar;
    public TMP_FontAsset defaultMat;
    public TMP_FontAsset textOnClick;
    public GameObject[] goldleaf;
    public TMP_Text[] buttonsTexts;
    public GameObject[] tabContents;
    public SimulationSettings simManager;

    private void Awake()
    {
        // SimulationSettings.Instance must already exist, and the seed population is reset to 12
        // each time the menu loads.
        simManager = SimulationSettings.Instance;
        simManager.SeedPopulation = 12;
    }

    private void OpenSideBar(int contents)
    {
        if (!isSideBarOpen)
        {
            sideBar.SetActive(true);
        }
        // All tabs are hidden before the chosen one is shown, so one stays visible.
        for (int i = 0; i < tabContents.Length; i++)
        {
            tabContents[i].SetActive(false);
        }
        tabContents[contents].SetActive(true);
    }

    public void UpdateButtonGraphics(int index)
    {
        for (int i = 0; i < goldleaf.Length; i++)
        {
            goldleaf[i].SetActive(false);
        }
        goldleaf[index].SetActive(true);
        // Each label is reset to the default font and grey, then the chosen one gets the click
        // font and orange.
        for (int i = 0; i < buttonsTexts.Length; i++)
        {
            buttonsTexts[i].font = defaultMat;
            buttonsTexts[i].color = new Color(0.431f, 0.431f, 0.431f);
        }
        buttonsTexts[index].font = textOnClick;
        buttonsTexts[index].color = new Color(1, 0.639f, 0.239f);
    }

    public void PlayButton()
    {
        // Tab indices are 0 play, 1 experiment, 2 credits, 3 quit and 4 about, so each array needs
        // at least five entries in that order.
        OpenSideBar(0);
        UpdateButtonGraphics(0);
    }

    public void QuitButton()
    {
        OpenSideBar(3);
        UpdateButtonGraphics(3);
    }

    public void ExperimentButton()
    {
        OpenSideBar(1);
        UpdateButtonGraphics(1);
    }

    public void CreditsButton()
    {
        OpenSideBar(2);
        UpdateButtonGraphics(2);
    }

    public void AboutButton()
    {
        OpenSideBar(4);
        UpdateButtonGraphics(4);
    }

    public void QuitConfirm()
    {
        Application.Quit();
    }

    public void ExperimentConfirm()
    {
        SceneManager.LoadScene("SimulationSettings");
    }

    public void PlayButtonStart()
    {
    }

    
}
