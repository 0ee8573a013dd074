/*
 * Builds a head-only icon from a visitor's character model when the bound "visitor" value changes.
 * The model is cloned and its skinned renderer gets the visitor's default bones. Every other
 * renderer is destroyed, and the mesh is replaced by one that keeps only triangles near or above
 * the neck. The clone is frozen by disabling its Animator, parented under this binder with zeroed
 * local position and rotation, and moved onto this object's layer. The visitor's asset holders are
 * held under the "face" key while the icon uses them.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;
using System.Collections;
using President.Grid;

public class FaceIcon : President.Binders.Binder
{
    private GameObject faceModel;

    private List<President.AssetHolder> m_holders = new List<President.AssetHolder>();

    // 首の位置から顔の中心までの高さ
    [SerializeField]
    private float faceCenterHeightFromNeck = 2.0f;

    // 顔として残す範囲の半径
    [SerializeField]
    private float faceRadius = 5.0f;

    public override IEnumerable<string> GetTargets()
    {
        yield return "visitor";
    }

    public override string GetBinderName()
    {
        return "FaceIcon";
    }

    /// <summary>
    /// Direct children are checked first; only if none carries a SkinnedMeshRenderer is the whole
    /// hierarchy searched, and null comes back when there is none.
    /// </summary>
    private SkinnedMeshRenderer _GetCharaSkinnedMeshRenderer(GameObject chara)
    {
        foreach (Transform c in chara.transform)
        {
            SkinnedMeshRenderer r = c.GetComponent<SkinnedMeshRenderer>();
            if (r != null)
            {
                return r;
            }
        }

        return chara.GetComponentInChildren<SkinnedMeshRenderer>();
    }

    /// <summary>
    /// Transform.Find with a plain name looks only at direct children, so each level prefers Neck,
    /// then Head, before descending depth-first; null means neither exists anywhere below.
    /// </summary>
    private Transform _GetNeckTransform(Transform transform)
    {
        Transform t = transform.Find("Neck");
        if (t != null)
        {
            return t;
        }
        // Neckが無い場合はHeadを探す
        Transform h = transform.Find("Head");
        if (h != null)
        {
            return h;
        }

        foreach (Transform child in transform)
        {
            t = _GetNeckTransform(child);
            if (t != null)
            {
                return t;
            }
        }
        return null;
    }

    private Mesh _GenerateFaceMesh(GameObject charaObj, Mesh charaMesh, Transform meshTransform)
    {
        Transform neck = _GetNeckTransform(charaObj.transform);
        // The sphere center is the neck's offset from the character root, raised by
        // faceCenterHeightFromNeck; with no neck found the access throws and Setup's catch takes
        // over.
        Vector3 neckCenter = neck.position - charaObj.transform.position + new Vector3(0.0f, faceCenterHeightFromNeck, 0.0f);

        // 新アイコン頂点
        Vector3[] new_vertices = (Vector3[])charaMesh.vertices.Clone();
        // True marks a vertex as part of the face; triangles touching at least one such vertex
        // survive the filter below.
        bool[] v_erase = new bool[new_vertices.Length];

        float r2 = this.faceRadius * this.faceRadius;

        for (int i = 0; i < new_vertices.Length; i++)
        {
            var v = new_vertices[i];
            v.x *= charaObj.transform.localScale.x;
            v.y *= charaObj.transform.localScale.y;
            v.z *= charaObj.transform.localScale.z;

            float s = 1.0f;
            // A vertex counts as face when its scaled position lies above the sphere center or
            // within faceRadius of it; in the first case the distance is skipped and s stays 1.
            v_erase[i] = (neckCenter.y < v.y || (s = (v - neckCenter).sqrMagnitude) < r2);
            if (!v_erase[i])
            {
                v = new_vertices[i];

                // Other vertices are pulled onto the sphere surface: with faceRadius 5 and a
                // scaled squared distance s of 100, the unscaled offset is multiplied by 5/10 =
                // 0.5.
                v = (v - neckCenter) * (this.faceRadius / Mathf.Sqrt(s)) + neckCenter;
                new_vertices[i] = v;
            }
        }

        Mesh new_mesh = new Mesh();

        new_mesh.vertices = new_vertices;
        new_mesh.uv = charaMesh.uv;
        new_mesh.uv1 = charaMesh.uv1;
        new_mesh.uv2 = charaMesh.uv2;
        new_mesh.colors32 = charaMesh.colors32;
        new_mesh.bounds = charaMesh.bounds;
        new_mesh.boneWeights = charaMesh.boneWeights;
   
        new_mesh.subMeshCount = charaMesh.subMeshCount;

        for (int i = 0; i < charaMesh.subMeshCount; i++)
        {
            int[] idx = charaMesh.GetTriangles(i);
            List<int> new_idx = new List<int>(idx.Length);
            for (int j = 0; j < idx.Length; j += 3)
            {
                // A triangle is dropped only when none of its three vertices is marked; one marked
                // corner keeps it, with its other corners already moved onto the sphere.
                if (!v_erase[idx[j]] && !v_erase[idx[j+1]] && !v_erase[idx[j+2]])
                {
                    continue;
                }
                for (int k = 0; k < 3; ++k)
                {
                    new_idx.Add(idx[j+k]);
                }
            }
            new_mesh.SetTriangles(new_idx.ToArray(), i);
        }

        // Normals and bind poses are copied unchanged, so together with boneWeights the new mesh
        // deforms on the same skeleton.
        new_mesh.normals = charaMesh.normals;
        new_mesh.bounds = charaMesh.bounds;
        new_mesh.bindposes = charaMesh.bindposes;

        return new_mesh;
    }

    private void RemoveToolObject(GameObject model, SkinnedMeshRenderer charaRenderer)
    {
        // Every renderer other than the character's is treated as a tool object and its GameObject
        // destroyed; Destroy takes effect at the end of the frame.
        foreach (var r in model.GetComponentsInChildren<Renderer>())
        {
            if (r == charaRenderer)
            {
                continue;
            }
            Destroy(r.gameObject);
        }
    }

    /// <summary>
    /// 値が更新されたときに呼ばれます
    /// </summary>
    public override void Refresh()
    {
        var visitor = GetValue("visitor") as Visitor;

        Setup(visitor);
    }

    public void Setup(Visitor visitor)
    {
        if (visitor == null)
        {
            return;
        }

        // バインド先のビジター
        if (visitor.modelObject == null)
        {
            Debug.LogError("model not found!!!");
            return;
        }

        try
        {
            // New holders are acquired before the previous ones are released, so assets in both
            // lists are acquired again before their earlier hold is released.
            var prevHolders = m_holders;
            m_holders = visitor.GetHolders().ToList();
            // Earlier "face" holds are released here; the latest are released in OnDestroy.
            m_holders.ForEach(x => x.Acquire("face"));
            prevHolders.ForEach(x => x.Release("face"));

            // 既存のアイコンを破棄
            if (faceModel != null)
            {
                Destroy(faceModel.gameObject);
                faceModel = null;
            }

            // モデルを写しとる
            faceModel = (GameObject)Instantiate(visitor.modelObject);
            faceModel.SetActive(true);

            SkinnedMeshRenderer modelSkin = _GetCharaSkinnedMeshRenderer(faceModel);

            visitor.LoadModelDefaultBones(modelSkin);

            // アイコン用モデルのModel以下にあるツール類のオブジェクトを破棄
            RemoveToolObject(faceModel, modelSkin);

            // 胴体を消すため、メッシュを頭部領域のみのメッシュに入れ替える。
            modelSkin.sharedMesh = _GenerateFaceMesh(faceModel, modelSkin.sharedMesh, modelSkin.transform);

            // モーションを停止
            faceModel.GetComponent<Animator>().enabled = false;

            // フレームに入れ込み
            Vector3 prevLocalScale = faceModel.transform.localScale;
            // Setting parent keeps the world transform, so local position and rotation are reset
            // afterwards and the clone's own local scale is restored.
            faceModel.transform.parent = base.transform;
            faceModel.transform.localPosition = Vector3.zero;
            faceModel.transform.localRotation = Quaternion.identity;
            faceModel.transform.localScale = prevLocalScale;

            // レイヤー設定変更
            int targetLayer = base.gameObject.layer;
            // All descendants of this binder, including the new clone, take the binder's layer.
            foreach (Transform child in base.gameObject.GetComponentsInChildren<Transform>())
            {
                child.gameObject.layer = targetLayer;
            }
        }
        catch (Exception e)
        {
            // On any failure the half-built clone is removed; holders swapped above stay acquired
            // until the next Setup or OnDestroy.
            Debug.LogError(e);
            if (!!faceModel)
            {
                Destroy(faceModel.gameObject);
                faceModel = null;
            }
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        if (m_holders != null)
        {
            m_holders.ForEach(x => x.Release("face"));
        }
    }
}
