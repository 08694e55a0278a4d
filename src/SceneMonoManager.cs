using System.Collections.Generic;
using QFramework;
using UnityEngine;

/// <summary>
/// Loads the map prefab at Start as a child of this object, at the origin.
/// </summary>
public class SceneMonoManager:MonoBehaviour {
    private List<GameObject> lsit_Terrain;
    
    // Start is called before the first frame update
    void Start()
    {
        lsit_Terrain = new List<GameObject>();
        FnLoadTerrainSync("Resources/Prefabs/Maps/Newvillage",null);
    }
    
    // Update is called once per frame
    void Update()
    {
        
    }
    /// <summary>
    /// 加载场景环境
    /// </summary>
    /// <param name="sceneName"></param>
    /// <param name="assetName"></param>
    public void FnLoadTerrainSync(string sceneName ,string assetName = null) {
        GameObject tarObj = Singleton<ResourcesManager>.Instance.FnGetObjectByName(sceneName, assetName);
        // A failed load returns null and is skipped without an error.
        if (tarObj != null) {
            Instantiate(tarObj, Vector3.zero, Quaternion.identity, transform);         
        }
    }

}
