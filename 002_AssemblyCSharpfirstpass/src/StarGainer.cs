using System;
using UnityEngine;

public class StarGainer : MonoBehaviour
{
    public GameObject[] Stars;
    public string[] PosetiveWords;
    public string[] NegativeWords;
    public GameObject[] OverstandingInfo;
    public UILabel[] labelTaskMoney;
    public UILabel labelTotalMoney;
    
    /// <summary>
    /// Called when the levelstat screen is shown. Checks for compliance to gameplay features like tide, barrel, and barrow usage
    /// </summary>
    void OnEnable()
    {        
        //turn off all the stars
        foreach (GameObject star in Stars)
        {
            star.SetActive(false);
        }
        
        //get number of progress tasks
        int taskCount = Singleton<GameState>.Instance.current_job.subtasks.Length;
        int taskWithoutPlacing = 0;
        for (int i = 0; i < taskCount; i++)
        {
            if (Singleton<GameState>.Instance.current_job.subtasks[i].type.ToLower() != "placing")
                taskWithoutPlacing++;
        }
        
        //get overall level of progress
        float progressAverage = 0;
        for (int i = 0; i < taskCount; i++)
        {
            if (Singleton<GameState>.Instance.current_job.subtasks[i].type.ToLower() != "placing")
            {
                float taskProgress = Singleton<GameState>.Instance.task_progress[i];
                progressAverage += taskProgress;
            }
        }
        // Divides by the count of non-placing subtasks. If every subtask is placing, there is none
        // to average: it stays 0 and fails every threshold below.
        if (taskWithoutPlacing > 0)
            progressAverage = progressAverage / taskWithoutPlacing;
        
        //check if we are using gameplay features
        bool requiresBarrel = false;
        bool requiresBarrow = false;
        for (int i = 0; i < taskCount; i++)
        {
            string s = Singleton<GameState>.Instance.current_job.subtasks[i].type.ToLower();
            // A "planing" task sets the barrel flag and a "barrels" task sets the barrow flag. The
            // names cross over on purpose in the sense that later checks rely on exactly this
            // mapping.
            if (s == "planing")
            {
                requiresBarrel = true;
            }
            if (s == "barrels")
            {
                requiresBarrow = true;
            }
        }
        // The accuracy row shows only when neither flag is set, and the tidiness row only when
        // barrow is not set. This matches which checks get waived below.
        OverstandingInfo[1].transform.parent.gameObject.SetActive(!requiresBarrel && !requiresBarrow);
        OverstandingInfo[2].transform.parent.gameObject.SetActive(!requiresBarrow);
        
        //get messiness scores (lower is better: shallowness, depth, mess)
        bool tidy = requiresBarrow || Tidy();
        bool acurateDig = requiresBarrel || requiresBarrow || AcuratlyDug();
        
        //get timelimit
        bool timely = Timy();
        
        //get star level (1-3)
        int starLevel = 1;
        // Three stars need at least 90 average progress plus tidy, timely and accurate. Two stars
        // need at least 80 plus tidy or accurate. Anything else is one star. For example, 85
        // progress and tidy but late gives 2.
        if (progressAverage >= 90 && tidy && timely && acurateDig)
            starLevel = 3;
        else if (progressAverage >= 80 && (tidy || acurateDig))
            starLevel = 2;
        
        //turn on the stars
        for (int i = 0; i < starLevel; i++)
        {
            Stars[i].SetActive(true);
        }

        //award the stars
        int num_stars = 0;
        // This null check comes after current_job has already been dereferenced above, so a null
        // job never reaches here.
        if(Singleton<GameState>.Instance.current_job != null)
            num_stars = Singleton<GameState>.Instance.current_job.num_stars;
        // Stars, achievements and the completion count are only touched when this run beats the
        // stored best. Replaying for an equal or lower score changes none of them.
        if (num_stars < starLevel)
        {
            Singleton<GameState>.Instance.current_job.num_stars = starLevel;
            // Only the difference is added to the profile. Going from 1 to 3 stars adds 2, not 3.
            Singleton<GameGUI>.Instance.AddStarsToProfile(starLevel - num_stars);
            
            if (starLevel == 3)
            {
                //achievement for number of perfects
                int starCount = Singleton<GameState>.Instance.GetNumCompletedLevels(Singleton<GameGUI>.Instance.Missions, 3);
                
                // Equality checks: each threshold fires only on the exact count reached.
                // UnlockAchievementIfNotAlready guards against a second award.
                if (starCount == 1)
                {
                    Singleton<GameState>.Instance.UnlockAchievementIfNotAlready(AchievementID.FIRST_JOB_1);
                }
                if (starCount == 5)
                {
                    Singleton<GameState>.Instance.UnlockAchievementIfNotAlready(AchievementID.FIVE_JOBS_1);
                }
                if (starCount == 10)
                {
                    Singleton<GameState>.Instance.UnlockAchievementIfNotAlready(AchievementID.TEN_JOBS_1);
                }
                if (starCount == 29)
                {
                    Singleton<GameState>.Instance.UnlockAchievementIfNotAlready(AchievementID.ALL_JOBS_1);
                }
            }
            
            //achievement for number of completed jobs
            if (Singleton<GameState>.Instance.current_job.num_previous_completions == 0)
            {
                int num_completed = Singleton<GameState>.Instance.GetNumCompletedLevels(Singleton<GameGUI>.Instance.Missions, 1);
                if (num_completed == 1)
                {
                    Singleton<GameState>.Instance.UnlockAchievementIfNotAlready(AchievementID.FIRST_JOB_0);
                }
                if (num_completed == 5)
                {
                    Singleton<GameState>.Instance.UnlockAchievementIfNotAlready(AchievementID.FIVE_JOBS_0);
                }
                if (num_completed == 10)
                {
                    Singleton<GameState>.Instance.UnlockAchievementIfNotAlready(AchievementID.TEN_JOBS_0);
                }
                if (num_completed == 29)
                {
                    Singleton<GameState>.Instance.UnlockAchievementIfNotAlready(AchievementID.ALL_JOBS_0);
                }
            }
            Singleton<GameState>.Instance.current_job.num_previous_completions++;
        }
        
        //calculate rewards
        int totalMoneyEarned = 0;
        int taskWithPlacing = taskCount - taskWithoutPlacing;
        // Placing tasks pay a flat 10% of the job payout each. The rest is shared evenly among the
        // other tasks. For example, payout 1000 with 1 placing and 3 other tasks gives basic 100
        // and performance (1000-100)/3 = 300.
        int basicMoneyPerJob = (int)(Singleton<GameState>.Instance.current_job.payout * 0.1f);
        // If every subtask is placing, there is no other task to share the rest.
        int performanceMoneyPerJob = taskWithoutPlacing > 0 ? (Singleton<GameState>.Instance.current_job.payout - (basicMoneyPerJob * taskWithPlacing)) / taskWithoutPlacing : 0;
        for (int i = 0; i< taskCount; i++)
        {
            int moneyEarned = basicMoneyPerJob;
            if (Singleton<GameState>.Instance.current_job.subtasks[i].type.ToLower() != "placing")
                moneyEarned = (int)(performanceMoneyPerJob * ((Singleton<GameState>.Instance.task_progress[i] / 100f) + 0.25f));
            //sort out the task pay
            labelTaskMoney[i].text = moneyEarned.ToString();
            labelTaskMoney[i].transform.parent.gameObject.SetActive(true);
            
            //add to task and total payout
            totalMoneyEarned += moneyEarned;
        }
        
        //sweep
        for (int i = taskCount; i < labelTaskMoney.Length; i++)
        {
            labelTaskMoney[i].transform.parent.gameObject.SetActive(false);
        }
        
        //chuck in the total as well
        labelTotalMoney.text = totalMoneyEarned.ToString();
        
        //take the money.. money.. money..        
        Singleton<GameState>.Instance.money += totalMoneyEarned;
        
        //Money1Million
        if (Singleton<GameState>.Instance.money >= 1000000)
        {
            Singleton<GameState>.Instance.UnlockAchievementIfNotAlready(AchievementID.MONEY_1_MILLION);
        }
        

        //Sort out the overstanding messages!
        
        //0
        OverstandingInfo[0].GetComponent<UILabel>().text = ((int)(progressAverage + 0.5f)).ToString() + "%";
        
        //1
        if (AcuratlyDug())
        {
            OverstandingInfo[1].GetComponent<UILabel>().text = Localization.Get(PosetiveWords[0]);
            SetColorOfUI(false, OverstandingInfo[1]);
        }
        else
        {
            OverstandingInfo[1].GetComponent<UILabel>().text = Localization.Get(NegativeWords[0]);
            SetColorOfUI(true, OverstandingInfo[1]);
        }

        //2
        if (Tidy())
        {
            OverstandingInfo[2].GetComponent<UILabel>().text = Localization.Get(PosetiveWords[1]);
            SetColorOfUI(false, OverstandingInfo[2]);
        }
        else
        {
            OverstandingInfo[2].GetComponent<UILabel>().text = Localization.Get(NegativeWords[1]);
            SetColorOfUI(true, OverstandingInfo[2]);
        }

        //3
        if (Timy())
        {
            string s = Localization.Get(PosetiveWords[2]);
            // The time limit is shown in minutes. For example, 450 seconds shows as 7.5.
            OverstandingInfo[3].GetComponent<UILabel>().text = string.Format(s, (Singleton<GameState>.Instance.current_job.time_limit / 60f).ToString());
            SetColorOfUI(false, OverstandingInfo[3]);
        }
        else
        {
            string s = Localization.Get(NegativeWords[2]);
            OverstandingInfo[3].GetComponent<UILabel>().text = string.Format(s, (Singleton<GameState>.Instance.current_job.time_limit / 60f).ToString());
            SetColorOfUI(true, OverstandingInfo[3]);
        }
    }

    /// <summary>
    /// Checks whether the player has dumped his materials where he should.
    /// </summary>
    /// <returns>True if player has dumped his materials where he should.</returns>
    public bool Tidy()
    {
        // Mess at or below 35 counts as tidy.
        bool tidy = Singleton<GameState>.Instance.current_job.mess_dump <= 35;
        return tidy;
    }
    
    /// <summary>
    /// Checks whether the player is accurate with his digging depth. 
    /// Lower score means more accurate. Discounts often required digging depth and cleanup.
    /// </summary>
    /// <returns>True if player is accurate with his digging depth.</returns>
    public bool AcuratlyDug()
    {
        bool accurate = true;
        // Accuracy fails on dig mess above 50, or when the average too-deep/high or the average
        // cleanup of non-placing tasks exceeds 25.
        if (Singleton<GameState>.Instance.current_job.mess_dig > 50)
            accurate = false;
        float tooDeep = 0f;
        foreach (float f in Singleton<GameState>.Instance.task_too_deep_or_high)
        {
            tooDeep += f;
        }
        // An empty array divides to NaN, and NaN never compares greater, so it cannot fail
        // accuracy.
        tooDeep /= Singleton<GameState>.Instance.task_too_deep_or_high.Length;
        float cleanupRequired = 0;
        int subtaskIdx = 0;
        int nonPlacingCount = 0;
        foreach (float f in Singleton<GameState>.Instance.cleanup_needed)
        {
            // cleanup_needed is indexed in step with subtasks. This comparison is case-sensitive,
            // unlike the ToLower checks in OnEnable.
            if (Singleton<GameState>.Instance.current_job.subtasks[subtaskIdx].type != "placing")
            {
                cleanupRequired += f;
                nonPlacingCount++;
            }
            subtaskIdx++;
        }
        cleanupRequired /= nonPlacingCount;
        if (tooDeep > 25f || cleanupRequired > 25f)
            accurate = false;
        return accurate;
    }
    
    /// <summary>
    /// Checks whether the player completed the level of time.
    /// Lower score means faster completion of level.
    /// </summary>
    /// <returns>True if player finished on time.</returns>
    public bool Timy()
    {
        bool time = true;
        // Finishing exactly at the limit still counts as on time.
        if (Singleton<GameState>.Instance.job_timer > Singleton<GameState>.Instance.current_job.time_limit)
            time = false;
        return time;
    }

    /// <summary>
    /// Changes the color of the overstanding info message colors. 
    /// Red if bad and Green if good.
    /// </summary>
    /// <param name="Red">Should it be red or green.</param>
    /// <param name="obj">Object that is to be changed</param>
    public void SetColorOfUI(bool Red, GameObject obj)
    {
        if(Red)
        {
            obj.GetComponent<UILabel>().gradientBottom = Color.red;
            obj.GetComponent<UILabel>().gradientTop = Color.red;
        }
        else
        {
            // A darker green than Color.green, set on both gradient ends so the label looks flat.
            Color greenWC = new Color(0f, 0.6f, 0.25f);
            obj.GetComponent<UILabel>().gradientBottom = greenWC;
            obj.GetComponent<UILabel>().gradientTop = greenWC;
        }
    }
}
