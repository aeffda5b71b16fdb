// Stand-in for the Spine runtime's SkeletonDataAsset (as the game's runtime has it): holds one SkeletonData; the game's packed animation files are not read.
using System.Collections;
using System.Collections.Generic;
using Spine;
using Stage;
using UnityEngine;

public class SkeletonDataAsset : ScriptableObject
{
    public float scale = 1f;

    private SkeletonData m_skeletonData;

    public SkeletonData GetSkeletonData(bool quiet)
    {
        if (m_skeletonData == null)
        {
            m_skeletonData = new SkeletonData();
            m_skeletonData.name = name;
        }
        return m_skeletonData;
    }

    public void CreateSkeltonCysp(TextAsset cyspAsset, float scale, bool quiet, bool isGrayScale)
    {
        this.scale = scale;
        GetSkeletonData(quiet);
    }

    // Loads the animations of a packed animation file into the skeleton data. The file is not
    // read here, so no animation is added; a given table still gets the file under the request's
    // key (with no animation names), as the game's resource manager reads it back from there.
    public IEnumerator AddAnimationCyspCoroutine(MonoBehaviour loader, StageSpineResourceManager.LoadDataRequest request, TextAsset asset, StageSpineAnimationAssetTable table, bool quiet)
    {
        GetSkeletonData(quiet);
        if (table != null) table.Add(request.key, asset, new List<string>());
        yield break;
    }

    public void UnloadAnimation(SkeletonData skeletonData, List<string> nameList)
    {
        if (skeletonData == null || nameList == null) return;
        for (int i = 0; i < nameList.Count; i++) skeletonData.animations.Remove(nameList[i]);
    }
}
