/*
 * Moves a model back and forth along one segment of a closed loop of points, shrinking it near the
 * segment's end and regrowing it at the start. CreatePathInfo turns an angle into a segment and a
 * fraction along it, and Setup places the object there and runs one Update at once. Each Update
 * steps along the segment direction at velocityValue, starts an iTween shrink within 150 units of
 * the end point, and on overshoot snaps back to the segment start. It then picks one of four fixed
 * model rotations from the signs of the heading. Update reads path, so Setup has to run before the
 * first frame's Update.
 */
#pragma warning disable 0219
#pragma warning disable 0414

using UnityEngine;

/// <summary>
/// ブルドーザー土地購入エフェクト
/// </summary>
public class ExtendBulldozer : MonoBehaviour {
    /// <summary>
    /// Current segment of a closed point loop: startId and endId index paths, and rate (0 to 1) is
    /// the fraction travelled from the start point toward the end point.
    /// </summary>
    public class PathInfo
    {
        public Vector3[] paths;
        public int startId;
        public int endId;
        public float rate;

        public Vector3 StartPos()
        {
            return paths[startId];
        }
        public Vector3 EndPos()
        {
            return paths[endId];
        }
        /// <summary>
        /// 開始地点と終了地点の間を事前に設定した割合の地点取得 (LERP)
        /// </summary>
        public Vector3 NowPos()
        {
            Vector3 dir = EndPos() - StartPos();
            return StartPos() + dir * rate;
        }
        /// <summary>
        /// 次点に進む
        /// </summary>
        public void StepNext()
        {
            // Both ids wrap at the end of the array: with four points, startId 2 becomes 3 with
            // endId 0, and startId 3 becomes 0 with endId 1.
            startId++;
            if (startId >= paths.Length) {
                startId = 0;
            }
            endId = startId + 1;
            if (endId >= paths.Length) {
                endId = 0;
            }
            rate = 0.0f;
        }
    }

    enum RotateType
    {
        LeftTop,
        LeftBottom,
        RightTop,
        RightBottom
    }

    PathInfo path;
    [SerializeField]
    GameObject model;
    [SerializeField]
    ParticleSystem groundSmoke;
    [SerializeField]
    ParticleSystem bressSmoke;

    /// <summary>
    /// 移動速度
    /// </summary>
    public float velocityValue;
    /// <summary>
    /// 削除フラグ (端にきたときに使用)
    /// </summary>
    bool isRemove = false;
    /// <summary>
    /// 回転種別 (4方向)
    /// </summary>
    RotateType rotateType = RotateType.LeftBottom;
    /// <summary>
    /// 速度
    /// </summary>
    Vector3 velocity = Vector3.zero;
    public bool isValidParticle = true;
    //1回のみ必要なエフェクト用
    public bool isValidLoop = true;


    
    /// <summary>
    /// 経路情報の作成
    /// </summary>
    /// <returns>The path info.</returns>
    /// <param name="degree">Degree.</param>
    /// <param name="paths">Paths.</param>
    public static PathInfo CreatePathInfo(float degree, Vector3[] paths)
    {
        PathInfo info = new PathInfo();
        info.paths = paths;
        info.rate = 0.0f;
        info.startId = 0;
        // Each 90-degree quarter picks one segment and the remainder becomes the fraction along
        // it: 135 gives startId 1 and rate 0.5. Degrees outside 0 to 360 keep segment 0 at rate 0,
        // and each branch expects paths to hold the point at its startId.
        if(0.0f <= degree && degree < 90.0f)
        {
            info.startId = 0;
            info.rate = degree / 90.0f;
        }                
        else if(90.0f <= degree && degree < 180.0f)
        {
            info.startId = 1;
            info.rate = (degree - 90.0f) / 90.0f;
        } else if(180.0f <= degree && degree < 270.0f)
        {
            info.startId = 2;
            info.rate = (degree - 180.0f) / 90.0f;
        } else if(270.0f <= degree && degree < 360.0f)
        {
            info.startId = 3;
            info.rate = (degree - 270.0f) / 90.0f;
        }
        // Wrapping endId to 0 lets the last point join back to the first.
        info.endId = info.startId + 1;
        if(info.endId >= paths.Length)
        {
            info.endId = 0;
        }
        return info;
    }

    /// <summary>
    /// 初期位置の配置とLoop開始
    /// </summary>
    /// <param name="degree">Degree.</param>
    /// <param name="paths">Paths.</param>
    public void Setup(float degree, Vector3[] paths)
    {
        this.path = CreatePathInfo(degree, paths);
        transform.position = path.NowPos();
        // Running Update here sets heading, rotation and smoke before the first frame, and it also
        // moves the model by one frame's step.
        Update();
    }
    /// <summary>
    /// 向きから回転の見た目を変える
    /// </summary>
    void UpdateRotate()
    {
        // A y of exactly 0 counts as bottom and an x of exactly 0 as left.
        if(velocity.y > 0)
        {
            if(velocity.x > 0){
                rotateType = RotateType.RightTop;
            } else {
                rotateType = RotateType.LeftTop;
            }
        } else if(velocity.x > 0) {
            rotateType = RotateType.RightBottom;
        } else {
            rotateType = RotateType.LeftBottom;
        }
        switch(rotateType)
        {
            case RotateType.RightTop:model.transform.rotation = Quaternion.Euler(24, 238, 28);break;
            case RotateType.RightBottom:model.transform.rotation = Quaternion.Euler(335, 313, 28);break;
            case RotateType.LeftBottom:model.transform.rotation = Quaternion.Euler(342, 41, 339);break;
            case RotateType.LeftTop:model.transform.rotation = Quaternion.Euler(22, 130, 337);break;
        }
    }

	void Start () {

	}
	
	void Update () {
        // Nothing in Update advances the segment, so the heading is the same start-to-end
        // direction on every cycle.
        velocity = path.EndPos() - path.StartPos();
        velocity.Normalize();
        transform.position += velocity * velocityValue * Time.deltaTime;

        if(!isRemove)
        {
            Vector3 target = transform.position - path.EndPos();
            float length = target.sqrMagnitude;
            // Integer arithmetic gives 225000000 / 10000 = 22500, so the shrink begins once the
            // model is within 150 units of the end point; isRemove keeps it from restarting every
            // frame.
            if(length < 15000 * 15000 / 10000) {
                isRemove = true;
                iTween.ScaleTo(this.gameObject,
                    iTween.Hash("name", "Remove",
                    "y", 0,
                    "time", 0.5f,
                    "easetype", iTween.EaseType.easeInBack));
            }
        }
        // 終点オーバーしてたら始点に戻す
        if(Vector3.Dot(velocity, (path.EndPos() - transform.position).normalized) < 0 && isValidLoop)
        {
            // The shrink tween is stopped first so it cannot fight the regrow tween. Clearing
            // isRemove lets the shrink fire again on the next approach.
            iTween.StopByName(this.gameObject, "Remove");
            transform.position = path.StartPos();
            transform.localScale = new Vector3(1.0f, 0.0f, 1.0f);
            iTween.ScaleTo(this.gameObject,
                iTween.Hash("y", 1.0f,
                    "time", 0.5f,
                    "easetype", iTween.EaseType.easeOutBack));
            isRemove = false;
        }
        UpdateRotate();

        // Ground smoke shows only while the speed is positive and particles are enabled.
        groundSmoke.gameObject.SetActive((velocityValue > 0) && isValidParticle);
    }
}
