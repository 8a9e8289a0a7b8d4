using UnityEngine;

/// <summary>
/// The end menu, with the result of the game, and its replay button.
/// </summary>
public class GameMenu : MonoBehaviour
{
    public static GameMenu Instance;
    public GameObject endMenu;
    public bool win;
    public int money, exp, place;

    public event System.Action OnReplaySuccess;

    void Awake()
    {
        Instance = this;
    }

    public void OnEnd(bool win, int money, int exp, int place)
    {
        this.win = win;
        this.money = money;
        this.exp = exp;
        this.place = place;
        endMenu.SetActive(true);
    }

    public void Replay()
    {
        endMenu.SetActive(false);
        if (OnReplaySuccess != null)
        {
            OnReplaySuccess();
        }
    }
}
