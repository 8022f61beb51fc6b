/*
 * Schedules a local notification about the pet through NotificationManager, keyed by an icon code
 * string and an alarm type number from the constants here.
 */
using UnityEngine;

public class PetogotchiNotificationManager : MonoBehaviour {
    
    public const string HUNGERICON = "hunger";
    public const string HEALTHICON = "health";
    public const string HAPPINESSICON = "happiness";
    public const string ENERGYICON = "energy";
    
    public const int ENERGYALARM = 1;
    public const int HUNGERALARM = 2;
    public const int HAPPINESSALARM = 3;
    public const int HEALTHALARM = 4;
    
    private static int minNotificationTime = 10;
            
    // Use this for initialization
    void Start () {
	
	}
	// Update is called once per frame
	void Update () {
	    
	}

    public static void SetNotificationByCode(string code, int time, int idType, int alarmType)
    {
        // Only times strictly above 10 are scheduled; a time of 10 or less returns without a
        // notification.
        if (time > PetogotchiNotificationManager.minNotificationTime)
        {
            string petName = Talvovik.EntitySystem.EntitySystem.FindEntity("Stats/Attributes/Name")
                .Get<IDescription>().Text;

            // An empty pet name falls back to the translated game title.
            if (petName == string.Empty)
            {
                petName = TextManager.GetTranslatedText("GameTitle");
            }
            
            // The title and text keys are built from the code, so "hunger" looks up
            // hungerNotificationTitle and hungerNotificationText; the pet name is appended to the
            // text.
            NotificationManager.Instance.Notify(TextManager.GetTranslatedText(code + "NotificationTitle"),
                                                TextManager.GetTranslatedText(code + "NotificationText") + petName, 
                                                code, 
                                                time, 
                                                idType, 
                                                alarmType);
        }
    }
}
