/*
 * Holds a singleton with a tutorial step enum and a public CurrentProgress field.
 */
using UnityEngine;

public class TutorScenarioManager : MonoBehaviour
{
	static TutorScenarioManager s_Instance = null;
	public static TutorScenarioManager instance
	{
		// Returns null once a scene load has started. Start registers this instance.
		get { return SceneLoadFunctions.LoadStarted ? null : s_Instance; }
	}

    /// <summary>
    /// Steps are numbered consecutively across three stages, each ending in a Done value: 7, 15 and
    /// 22.
    /// </summary>
    public enum TutorStep
    {
        None = 0,

        Step1_1 = 1,
        Step1_2 = 2,
        Step1_3 = 3,
		Step1_4 = 4,
        Step1_5 = 5,
        Step1_6 = 6,
        Step1_Done = 7,
        
        Step2_1 = 8,
        Step2_2 = 9,
        Step2_3 = 10,
        Step2_4 = 11,
        Step2_5 = 12,
        Step2_6 = 13,
        Step2_7 = 14,
        Step2_Done = 15,
        
        Step3_1 = 16,
        Step3_2 = 17,
        Step3_3 = 18,
        Step3_4 = 19,
        Step3_5 = 20,
        Step3_6 = 21,
        Step3_Done = 22,

    }

    public TutorStep CurrentProgress;


	void Start()
    {
		s_Instance = this;
    }

    public void DoStep( TutorStep step )
    {
    }

    public void StartTutorial()
    {
    }
	
    
}
