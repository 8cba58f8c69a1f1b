/*
 * Static accessors that each read and write one game setting through DataStorage, under its own
 * string key, with a default used when nothing is stored. They cover per-color correct counts and
 * completed levels, premium and trial flags, install date and launch count, play mode, the
 * rating-dialog count and the parental-gate state. A few accessors also derive or write other
 * settings. Reading premium clears trial play, and storing the launch count recomputes
 * canChoosePlayMode from the count and a three-day install window.
 */
using UnityEngine;
using System;

public class DataHelper : MonoBehaviour {
    #region Constants
    public static int DefaultFailAttemptTimes = 9999;
    #endregion

    #region data accessor with PlayerPrefs

    #region Gameplay Logic

    public static int totalCorrect_red {
        set { DataStorage.SetInt("GameData_Red_TotalCorrect", value); }
        get { return DataStorage.GetInt("GameData_Red_TotalCorrect", 0); }
    }
    public static int totalCorrect_blue {
        set { DataStorage.SetInt("GameData_Blue_TotalCorrect", value); }
        get { return DataStorage.GetInt("GameData_Blue_TotalCorrect", 0); }
    }

    public static int LocalCorrectData_red {
        set { DataStorage.SetInt("LOCALDATA_CORRECT_RED", value); }
        get { return DataStorage.GetInt("LOCALDATA_CORRECT_RED", 0); }
    }
    public static int LocalCorrectData_blue {
        set { DataStorage.SetInt("LOCALDATA_CORRECT_BLUE", value); }
        get {return DataStorage.GetInt("LOCALDATA_CORRECT_BLUE", 0); }
    }


    public static int RedCompletedLevel {
        set { DataStorage.SetInt("RedCompletedLevel", value); }
        get { return DataStorage.GetInt("RedCompletedLevel", 0); }
    }
    public static int BlueCompletedLevel {
        set { DataStorage.SetInt("BlueCompletedLevel", value); }
        get { return DataStorage.GetInt("BlueCompletedLevel", 0); }
    }

    #endregion Gameplay Logic

    #region IAP & Trial/Premium Operation
    /// <summary>
    /// Reading this is not free of side effects. When the stored premium flag is true, the getter
    /// also writes isTrialPlay false, so any premium check ends trial play.
    /// </summary>
    public static bool isPremiumPackageUnlock {
        set { DataStorage.SetBool("IAP_hasPremium", value); }
        get {
            if (DataStorage.GetBool("IAP_hasPremium", false))
            {
                isTrialPlay = false;
                Debug.Log("--NOW IS PREMIUM--");
            }

            return DataStorage.GetBool("IAP_hasPremium", false); 
        }
    }

    /// <summary>
    /// Defaults to true, so a player counts as on trial until something is stored.
    /// </summary>
    public static bool isTrialPlay {
        set { DataStorage.SetBool("IsTrialPlay", value); }
        get { return DataStorage.GetBool("IsTrialPlay", true); }
    }

    #endregion IAP & Trial/Premium Operation


    #region GameBegin
    public static string InstallDate {
        set { DataStorage.SetString("InstallDate", value); }
        get { return DataStorage.GetString("InstallDate", string.Empty); }
    }

    /// <summary>
    /// InstallDate must hold a string DateTime.Parse accepts; the empty default makes the parse
    /// throw. The result stays true until three days after install, checked against local time: an
    /// install at 10:00 stays in the window until 10:00 three days later.
    /// </summary>
    public static bool IsInstallTrialBonus {
        get {
            DateTime limitDate = DateTime.Parse(InstallDate).AddDays(3f);
            if (limitDate.CompareTo(DateTime.Now) < 0) {
                return false;
            }
            return true;
        }
    }

    /// <summary>
    /// Each store also recomputes canChoosePlayMode. Counts 10, 20, 30 (and 0) open mode choice, as
    /// does any count inside the install window, while 21 after the window closes it. Because this
    /// reads IsInstallTrialBonus, InstallDate must already be set.
    /// </summary>
    public static int GameBeginCounting {
        set { 
            if ((value % 10 == 0) || (IsInstallTrialBonus)) {
                canChoosePlayMode = true;
            }else {
                canChoosePlayMode = false;
            }
            DataStorage.SetInt("GameBeginCounting", value); 
        }
        get { return DataStorage.GetInt("GameBeginCounting", 1); }
    }

    public static bool canChoosePlayMode {
        set { DataStorage.SetBool("canChoosePlayMode", value); }
        get { return DataStorage.GetBool("canChoosePlayMode", true); }
    }

    public static string CurrentPlayMode {
        set { DataStorage.SetString("PLAYMODE_CURRENTMODE", value); }
        get { return DataStorage.GetString("PLAYMODE_CURRENTMODE", "Custom"); }
    }
    #endregion GameBegin

    #region Rating
    public static int RatingDialogDisplayTime {
        set { DataStorage.SetInt("RATEUS_DialogDisplayTime", value); }
        get { return DataStorage.GetInt("RATEUS_DialogDisplayTime", 0); }
    }
    /// <summary>
    /// True only while the rating dialog has been counted fewer than two times, that is at counts 0
    /// and 1. PopupDialogController raises the count after each end-game rating popup.
    /// </summary>
    public static bool CanShowRatingPromote {
        get {                        
            Debug.Log("RatingDialogDisplayTime " + RatingDialogDisplayTime);
            if (RatingDialogDisplayTime < 2)
            {
                return true;
            }
            return false;
        }
    }
    #endregion Rating

    #region Parental Gate
    /// <summary>
    /// An unset counter reads as DefaultFailAttemptTimes (9999), not 0.
    /// </summary>
    public static int FailedAttempt {
        set { DataStorage.SetInt("PARENTALGATE_failedAttempt", value); }
        get { return DataStorage.GetInt("PARENTALGATE_failedAttempt", DefaultFailAttemptTimes); }
    }
    public static string ParentalUnlockTime {
        set {
            Debug.Log("ParentalUnlockTime " + value);
            DataStorage.SetString("PARENTALGATE_UnlockTime", value); 
        } 
        get { return DataStorage.GetString("PARENTALGATE_UnlockTime", string.Empty); }
    }
    /// <summary>
    /// An empty value returns false before any parse. Otherwise the gate is unlocked only once the
    /// stored time is earlier than DateTime.Now, so a future time stays locked until it is reached.
    /// </summary>
    public static bool isParentalUnlocked {
        get {
            if (ParentalUnlockTime != string.Empty) {
                DateTime recorded = DateTime.Parse(ParentalUnlockTime);
                if (recorded.CompareTo(System.DateTime.Now) < 0) {
                    return true;
                } else {
                    return false;
                }
            } else { 
                return false;
            }
        }
    }
    #endregion Parental Gate

    #endregion data accessor with PlayerPrefs

}
