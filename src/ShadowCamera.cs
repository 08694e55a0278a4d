/*
 * In Start, builds a child orthographic camera that renders only the ShadowCaster layer, through a
 * replacement shader, into a screen-sized render texture. A Projector on the same child casts that
 * texture onto the ShadowReceiver layer. Each Update pushes the camera's projection and
 * world-to-camera matrices into the projector material, then moves the child to a fixed offset
 * from the object tagged Player.
 */
using UnityEngine;

/// <summary>
/// 灯光照射
/// </summary>
public class ShadowCamera : MonoBehaviour {

    /// <summary>
    /// 阴影相机
    /// </summary>
    Camera ca_Shadow;
    
    /// <summary>
    /// 相对变换
    /// </summary>
    Transform tr_Camera;

    /// <summary>
    /// 渲染纹理深度
    /// </summary>
    RenderTexture rt_Depth;

    /// <summary>
    /// 玩家
    /// </summary>
    Transform tr_FollowPlayer;

    Transform Tr_FollowPlayer {
        get {
            // The Player lookup is retried on every access until an object is found, and that
            // object is then cached.
            if (tr_FollowPlayer == null) {
                GameObject obj = GameObject.FindGameObjectWithTag("Player");
                if (obj != null) {
                    tr_FollowPlayer = obj.transform;
                }
            }

            return tr_FollowPlayer;
        }
    }

    /// <summary>
    /// 灯光投影
    /// </summary>
    Projector projector;

    /// <summary>
    /// 向前跟随
    /// </summary>
    Vector3 vec3_FollowForward;

	void Start () {
        // This offset is added to the player's world position, putting the camera at x-5, y+10,
        // z+8 from the player.
        vec3_FollowForward = new Vector3(-5, 10, 8);

        GameObject obj = new GameObject("Shadow Camera");
        obj.transform.SetParent(this.transform);
        obj.transform.localPosition = Vector3.zero;
        obj.transform.localScale = Vector3.one;
        obj.transform.localRotation = Quaternion.identity;
        tr_Camera = obj.transform;

        rt_Depth = new RenderTexture(Screen.width,Screen.height,0,RenderTextureFormat.ARGB32);
        rt_Depth.filterMode = FilterMode.Bilinear;
        
        ca_Shadow = obj.AddComponent<Camera>();

        ca_Shadow.orthographic = true;
        ca_Shadow.orthographicSize = 12;
        ca_Shadow.cullingMask = LayerMask.GetMask("ShadowCaster");
        ca_Shadow.clearFlags = CameraClearFlags.SolidColor;
        // The clear colour is fully transparent, so texels with no caster have alpha 0.
        ca_Shadow.backgroundColor = new Color(0, 0, 0, 0);
        ca_Shadow.targetTexture = rt_Depth;
        // Objects whose RenderType tag has no matching subshader in the replacement shader are not
        // drawn.
        ca_Shadow.SetReplacementShader(Shader.Find("Lorsafen/ShaderReplace"), "RenderType");
        ca_Shadow.Render();

        projector = obj.AddComponent<Projector>();
        // The projector copies the camera's frustum values once, so the texture lines up with what
        // the camera captures; later changes to the camera are not copied over.
        projector.nearClipPlane = ca_Shadow.nearClipPlane;
        projector.farClipPlane = ca_Shadow.farClipPlane;
        projector.fieldOfView = ca_Shadow.fieldOfView;
        projector.aspectRatio = ca_Shadow.aspect;
        projector.orthographic = ca_Shadow.orthographic;
        projector.orthographicSize = ca_Shadow.orthographicSize;

        projector.material = new Material(Shader.Find("Lorsafen/ShadowProjector"));
        // Inverting the mask makes the projector ignore every layer except ShadowReceiver.
        projector.ignoreLayers = ~LayerMask.GetMask("ShadowReceiver");
        projector.material.SetTexture("_ShadowTex", rt_Depth);

        SetShader();
    }

    private void Update()
    {
        // The matrices are uploaded before FnPlayerFollow moves the camera, so they reflect where
        // the camera was before this frame's move.
        SetShader();

        FnPlayerFollow();
    }

    void OnDestroy() {
        //释放渲染纹理
        rt_Depth.Release();
    }

    /// <summary>
    /// 设置着色器
    /// </summary>
    void SetShader()
    {
        // These are recomputed every Update because following the player changes
        // worldToCameraMatrix.
        projector.material.SetMatrix("_ProjCamera_Matrix", GL.GetGPUProjectionMatrix(ca_Shadow.projectionMatrix, false));
        projector.material.SetMatrix("_Wrold2Camera_Matrix", ca_Shadow.worldToCameraMatrix);
    }

    /// <summary>
    /// 玩家跟随处理
    /// </summary>
    void FnPlayerFollow() {
        if (Tr_FollowPlayer == null) {
            return;
        }

        // Only the position is set; the child keeps the rotation it inherits from this object
        // through its identity local rotation.
        tr_Camera.position = vec3_FollowForward + Tr_FollowPlayer.position;
    }
}
