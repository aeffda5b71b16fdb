/*
 * Spawns a LiveTimelineControl prefab when the object starts. Start passes _filePath to
 * InstanciateTimeline, which loads the prefab from Resources, instantiates it with a reset
 * transform, and fetches and initializes its LiveTimelineControl. The control is kept in
 * _liveTimelineControl only if every step succeeds.
 */
using Cutt;
using UnityEngine;

public class TimelinePlayer : MonoBehaviour
{
    /// <summary>
    /// Path of the prefab for Resources.Load, relative to a Resources folder and without a file
    /// extension.
    /// </summary>
    public string _filePath;

    private LiveTimelineControl _liveTimelineControl;

    private bool InitializeTimeline(LiveTimelineControl timlineControl)
    {
        if (timlineControl == null) { return false; }

        timlineControl.Initialize();

        return true;
    }

    private bool InstanciateTimeline(string prefabPath)
    {
        Debug.Log("Load TimelinePrefab:" + prefabPath);
        var newGo = default(GameObject);
        
        var newTimelineControl = default(LiveTimelineControl);
        
        var prefab = Resources.Load<GameObject>(prefabPath);
        if (prefab == null) {
            Debug.LogWarning("Failed Load Prefab");
            return false;
        }


        newGo = GameObject.Instantiate(prefab);
        if (newGo == null) {
            Debug.LogWarning("Failed Instanciate Prefab");
            return false;
        }
        else {
            newGo.transform.localPosition = Vector3.zero;
            newGo.transform.localRotation = Quaternion.identity;
            newGo.transform.localScale = Vector3.one;
        }


        newTimelineControl = newGo.GetComponent<LiveTimelineControl>();
        if (newTimelineControl == null) {
            Debug.LogWarning("Failed GetComponent LiveTimelineControl");
            // Destroying the instance here and below leaves no half-set-up object in the scene
            // when the prefab lacks the component or fails to initialize.
            Destroy(newGo);
            return false;
        }

        if (InitializeTimeline(newTimelineControl) == false) {
            Debug.LogWarning("Failed Initialize LiveTimelineControl");
            Destroy(newGo);
            return false;
        }

        // This is assigned last, so the field only holds a control that passed initialization.
        _liveTimelineControl = newTimelineControl;

        return true;
    }

    void Start ()
    {
        InstanciateTimeline(_filePath);
    }


    void Update ()
    {
    }

    void LateUpdate()
    {
    }
}
