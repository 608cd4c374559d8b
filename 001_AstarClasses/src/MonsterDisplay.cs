/*
 * Shows a monster on a placed object: the first state refresh loads a monster prefab named from
 * the display's file name and instantiates it as a child. It then moves a top-center marker to the
 * monster's height tag and has the widget controller show its monster widget. LookAt needs
 * OnRefreshState to have run first, because monster_ stays null until then.
 */
using UnityEngine;

public class MonsterDisplay : PlaceableDisplay {

    GameObject topCenter_;
    public GameObject TopCenter
    {
        get
        {
            // Lazily creates an empty child at this display's position; OnRefreshState later moves
            // it to the monster's height tag.
            if (topCenter_ == null)
            {
                topCenter_ = new GameObject("Fuck");
                topCenter_.transform.position = this.transform.position;
                topCenter_.transform.parent = this.transform;
            }

            return topCenter_;
        }
    }

    public PlaceableObject placeableObject;
    public ObstacleStateProcessor taskStateProcessor;
	public MonsterWidgetController monsterWidgetController;		// UI Control.

    GameObject monster_ = null;
    public GameObject Monster
    {
        get
        {
            return monster_;
        }
    }

    MonsterScript monsterScript_ = null;
    public MonsterScript MonsterScriptRef
    {
        get
        {
            return monsterScript_;
        }    
    }
    #region PlaceableDisplay Interface
	public override void Initialize(GeneralItem item)
	{
        base.Initialize(item);
    }

    public void LookAt(AvatarDataAccess avatAccess)
    {
        Vector3 avatPos = avatAccess.transform.position;
        Vector3 monPos = monster_.transform.position;

        // Zeroing y turns the monster only about the vertical axis: with the avatar at (3, 1, 0)
        // and the monster at (1, 0, 0), diff is (2, 0, 0), so it faces +x without tilting.
        Vector3 diff = avatPos - monPos;
        diff.y = 0;

        monster_.transform.LookAt(monster_.transform.position + diff);

    }

    public override void OnRefreshState(bool remake)
    {
        // The remake flag is not read, and the monster is built only while monster_ is null.
        if (monster_ == null)
        {        
            Debug.Log("Monster resource name : >Monster/" + fileName_ + "<");

            Debug.Log("Monster resource name : >Monster/Monster_Violent Bear_21004<");

            string resource_name = "Monster/" + fileName_;

            Debug.Log("Monster resource name : >" + resource_name + "<");

            GameObject mon = ResourcesBundle.Load(resource_name, typeof(GameObject)) as GameObject;
            // A missing prefab falls back to one fixed monster resource, and the spawn point sits
            // 0.2 back on x and z from the display.
            if (mon == null)
            {
                Debug.LogWarning("Fucking Cannot find prefab!!! >" + resource_name);
                mon = ResourcesBundle.Load("Monster/Monster_Violent Bear_21004", typeof(GameObject)) as GameObject;
            }
            
            monster_ = GameObject.Instantiate(mon, this.transform.position + new Vector3(-0.2f, 0f, -0.2f), Quaternion.identity) as GameObject;
            monster_.transform.parent = this.transform;
            monsterScript_ = monster_.GetComponent<MonsterScript>();

            GameObject obstacleTop = TopCenter;
            obstacleTop.transform.position = monsterScript_.Tag.transform.position;
             
            monsterWidgetController.OnState_Monster();
        }
    }
  	#endregion
}
