/*
 * Drives the start-up sequence frame by frame. When the loading wait ends it hides the fake
 * loading screen, then shows the small full-screen ad once, and shows the daily bonus dialog once
 * if a reward can be claimed. Keys D and R open the bonus and rate dialogs, and Escape closes
 * whichever of them is open or opens the exit dialog.
 */
using UnityEngine;
using Doodle;

public class TestTest : MonoBehaviour
{
    DialogRate dialogRate;
    DialogDailyBonus dialogDailyBonus;

    /// <summary>
    /// Static flags make each step happen once per run, even if this component is created again.
    /// </summary>
    static bool isFullScreeShowed = false;
    static bool isFakeLoadingHided = false;

    static bool isDailyBonusShowed = false;
    
    void Update()
    {
        // GetTimeLeft is -1 without the Android activity, so in debug builds loading ends on the
        // first frame, while GetBonusCount, also -1 there, keeps the bonus dialog from opening.
        if (!isFakeLoadingHided && Platform.GetTimeLeft() < 0)
        {
            isFakeLoadingHided = true;
            Platform.HideFakeLoading();
        }
        if (isFakeLoadingHided && !isFullScreeShowed)
        {
            isFullScreeShowed = true;
            Platform.ShowFullScreenSmall();
        }

        if (isFakeLoadingHided && !isDailyBonusShowed && Platform.GetBonusCount() >= 0)
        {
            isDailyBonusShowed = true;
            dialogDailyBonus = Doodle.UIWindowBase.ShowStatic("MidaZo/dialogDailyBonus") as DialogDailyBonus;
            // The destroy action clears the reference so that Escape stops targeting a dialog that
            // is gone.
            dialogDailyBonus.SetOnDestroyAction(() =>
            {
                dialogDailyBonus = null;
                Debug.Log("dialogDailyBonus onDestroy action callback!");
            });
        }


        if (Input.GetKeyUp(KeyCode.D))
        {
            dialogDailyBonus = Doodle.UIWindowBase.ShowStatic("MidaZo/dialogDailyBonus") as DialogDailyBonus;
            dialogDailyBonus.SetOnDestroyAction(() =>
            {
                dialogDailyBonus = null;
                Debug.Log("dialogDailyBonus onDestroy action callback!");
            });
        }

        if (Input.GetKeyUp(KeyCode.R))
        {
            dialogRate = Doodle.UIWindowBase.ShowStatic("MidaZo/dialogRate") as DialogRate;
            dialogRate.SetOnDestroyAction(() =>
            {
                dialogRate = null;
                Debug.Log("dialograte onDestroy action callback!");
            }
            );
        }


        if (Input.GetKeyUp(KeyCode.Escape))
        {
            // Escape closes the bonus dialog before the rate dialog, and opens the exit dialog
            // only when neither is up.
            if (dialogDailyBonus != null)
            {
                dialogDailyBonus.Dismiss();
            }
            else if (dialogRate != null)
            {
                dialogRate.Dismiss();
            }
            else
            {
                Doodle.UIWindowBase.ShowStatic("MidaZo/dialogExit");
            }

        }
    }
}
