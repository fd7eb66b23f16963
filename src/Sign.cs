/*
 * Lays out a sign's planks once the sign reaches the right edge of the view. Special planks take a
 * run of consecutive slots from listPos, either starting at idCasse or at a random start, and the
 * ordinary planks fill the other slots in order. OnEnable clears plankFixed, so the layout is done
 * again each time the object is enabled.
 */
using UnityEngine;
using System.Collections.Generic;

public class Sign : MonoBehaviour {

    public List<Plank> listPlanksNoSpecial;
    public List<Plank> listPlanksSpecial;

    public List<GameObject> listPos;

    public bool plankFixed;

    /// <summary>
    /// A value of -1 means the start slot of the special planks is chosen at random.
    /// </summary>
    public int idCasse = -1;

    float displayWidth;

	// Use this for initialization
	void Start () {
        float ratio = (float)UIRoot.list[0].activeHeight / (float)Screen.height;
        // Converts screen width into UI units, e.g. a 1920×1080 screen with an active height of
        // 720 gives 1280.
        displayWidth = Mathf.Ceil(Screen.width * ratio);
	}
	
	// Update is called once per frame
	void Update () {
        if (!plankFixed && UICamera.currentCamera != null)
        {
            // The layout runs once the sign is less than half a view width to the right of the
            // camera.
            if (transform.localPosition.x < UICamera.currentCamera.transform.localPosition.x + displayWidth / 2)
            {
                setPlank();
            }
        }
	}

    void OnEnable()
    {
        plankFixed = false;
    }

    void setPlank()
    {
        plankFixed = true;
        foreach (Plank p in listPlanksSpecial)
        {
            // Special planks that may have been knocked away are reset to a kinematic, upright
            // state.
            p.GetComponent<Rigidbody>().useGravity = false;
            p.GetComponent<Rigidbody>().isKinematic = true;
            p.transform.localRotation = Quaternion.identity;
            p.bc.gameObject.layer = 14;
        }

        int idPlanksNoSpecial = 0;
        int idCasseSign;
        if (idCasse == -1)
        {
            // The upper bound is exclusive, so the special block always fits, e.g. with 5 slots
            // and 2 special planks the start is 0 to 3.
            idCasseSign = UnityEngine.Random.Range(0, listPos.Count - (listPlanksSpecial.Count - 1));
        }
        else
        {
            idCasseSign = idCasse;
        }
        for (int i = 0; i < listPos.Count; i++)
        {
            if (i >= idCasseSign && i < idCasseSign + listPlanksSpecial.Count)
            {
                listPlanksSpecial[i - idCasseSign].transform.localPosition = listPos[i].transform.localPosition;
            }
            else
            {
                // listPlanksNoSpecial must hold at least one plank for each slot not used by the
                // special planks.
                listPlanksNoSpecial[idPlanksNoSpecial].transform.localPosition = listPos[i].transform.localPosition;
                idPlanksNoSpecial++;
            }
        }
    }
}
