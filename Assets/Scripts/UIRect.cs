/*
 * Builds a textured quad for the interface. The constructors create nothing themselves: SetRect
 * checks the inputs and stores a CreateGO delegate, and UIRoot runs it on the first access to the
 * game object. The delegate makes a unit quad centred on its origin, applies optional atlas UVs,
 * and scales the transform to the rect's pixel size times a screen scale rate. After that, the
 * pivot can be moved by rewriting vertices, and the UV property and the two mirroring helpers edit
 * texture coordinates on the live mesh.
 */
using UnityEngine;
using System;

public class UIRect : UIRoot
{
    MeshFilter m_meshFilter;

    /// <summary>
    /// Parameterless constructor for subclasses. It sets no CreateGO, so accessing the object logs
    /// an error until one is assigned.
    /// </summary>
    protected UIRect() { }
    /// <summary>
    /// <en>The rectangle class, create the quad that the size is file texture set.</en>
    /// </summary>
    /// <param name="iMaterial">The material of the rect.</param>
    /// <param name="iTexture">The texture of the rect.</param>
    /// <param name="iName">The game object name, null is not effect.</param>
    public UIRect(Material iMaterial, Texture2D iTexture, SCALE_RATIO iScaleType, String iName = null)
    {
        // A zero size tells SetRect to size the quad from the texture, and a null UV keeps the
        // full-texture default.
        SetRect(iMaterial, iTexture, null, new Vector2(), iScaleType, iName);
    }

    /// <summary>
    /// <en>The rectangle class, create the quad of the size has been set.</en>
    /// </summary>
    /// <param name="iMaterial">The material of the rect.</param>
    /// <param name="iTexture">The texture of the rect.</param>
    /// <param name="iSize">The size of the rect.</param>
    /// <param name="iName">The game object name, null is not effect.</param>
    public UIRect(Material iMaterial, Texture2D iTexture, Vector2 iSize, SCALE_RATIO iScaleType, String iName = null)
    {
        SetRect(iMaterial, iTexture, null, iSize, iScaleType, iName);
    }

    /// <summary>
    /// <en>The rectangle class, create the quad that the size is file texture set.</en>
    /// </summary>
    /// <param name="iMaterial">The material of the rect.</param>
    /// <param name="iTexture">The texture of the rect.</param>
    /// <param name="iName">The game object name, null is not effect.</param>
    public UIRect(Material iMaterial, Texture2D iTexture, Vector2[] iUV, SCALE_RATIO iScaleType, String iName = null)
    {
        SetRect(iMaterial, iTexture, iUV, new Vector2(), iScaleType, iName);
    }

    /// <summary>
    /// <en>The rectangle class, create the quad of the size has been set.</en>
    /// </summary>
    /// <param name="iMaterial">The material of the rect.</param>
    /// <param name="iTexture">The texture of the rect.</param>
    /// <param name="iName">The game object name, null is not effect.</param>
    public UIRect(Material iMaterial, Texture2D iTexture, Vector2[] iUV, Vector2 iSize, SCALE_RATIO iScaleType, String iName = null)
    {
        SetRect(iMaterial, iTexture, iUV, iSize, iScaleType, iName);
    }

    void SetRect(Material iMaterial, Texture2D iTexture, Vector2[] iUV, Vector2 iSize, SCALE_RATIO iScaleType, String iName)
    {
        // On failure CreateGO stays unset, so every later access to the object logs an error and
        // returns null, zero or nothing.
        if (iTexture == null || iMaterial == null)
        {
            Debug.LogError("Con't set the Rect, because of no texture or no material.");

            return;
        }

        // The parameters are captured by the delegate, so the object is built later from the
        // values passed here.
        this.CreateGO = delegate
        {
            GameObject rectGO;
            if (iName == null) rectGO = new GameObject();
            else rectGO = new GameObject(iName);

            MeshFilter mf = rectGO.AddComponent<MeshFilter>();
            MeshRenderer mr = rectGO.AddComponent<MeshRenderer>();

            mf.mesh = Get2DMesh();
            // Atlas UVs replace the default ones before the size is derived from them below.
            if (iUV != null) mf.mesh.uv = iUV;

            mr.material = iMaterial;
            mr.material.mainTexture = iTexture;

            // A zero size means none was given. The width becomes the texture width times the
            // horizontal UV span, and the height the texture height times the vertical span.
            // Example: a 256x128 texture with UVs xMin 0.25, xMax 0.75, yMin 0.5 and yMax 1 gives
            // 128 by 64; the default UVs give the full 256 by 128.
            if (new Vector2().Equals(iSize))
            {
                iSize.x = iTexture.width * (mf.mesh.uv[0].x - mf.mesh.uv[1].x);
                iSize.y = iTexture.height * (mf.mesh.uv[0].y - mf.mesh.uv[2].y);
            }

            // The quad is one unit wide, so its local scale equals its size. FULLSCREEN scales
            // each axis by its own ScaleRateNonFixed component; any other type uses the single
            // ScaleRateFixed for both axes, keeping the aspect ratio.
            if (iScaleType == SCALE_RATIO.FULLSCREEN)
            {
                rectGO.transform.localScale = new Vector3(iSize.x * GUIUtility.ScaleRateNonFixed.x, iSize.y * GUIUtility.ScaleRateNonFixed.y, 1);
            }
            else
            {
                rectGO.transform.localScale = new Vector3(iSize.x * GUIUtility.ScaleRateFixed, iSize.y * GUIUtility.ScaleRateFixed, 1);
            }

            return rectGO;
        };
    }

    #region The public interface.
    MeshFilter MeshFilter
    {
        get
        {
            if (CheckGOIsNull()) return null;

            // Fetches the filter through ResoureUtility and caches it in m_meshFilter.
            ResoureUtility.CheckGetComponent<MeshFilter>(GO, ref m_meshFilter);

            return m_meshFilter;
        }
    }

    Mesh Mesh
    {
        get
        {
            if (MeshFilter == null) return null;

            // A missing mesh is only logged; callers receive null and check for it.
            if (MeshFilter.mesh == null)
            {
                Debug.LogWarning("The mesh of the GameObjcet \"" + GO.name + "\" is null.");
            }

            return MeshFilter.mesh;
        }
    }

    /// <summary>
    /// <en>Reset the pivot of the mesh.</en>
    /// </summary>
    /// <param name="iMeshPivot">The pivot dierction.</param>
    public void SetMeshPivot(MeshPivot iMeshPivot)
    {
        // Only the vertex positions change. UVs and triangles stay as they are, so the image and
        // winding are kept while the quad moves around its origin.
        if (Mesh == null) return;

        Mesh.vertices = Get2DMeshVertices(iMeshPivot);
    }

    /// <summary>
    /// <en>The core interface that control the Rect UV.</en>
    /// </summary>
    public Vector2[] UV
    {
        get
        {
            if (Mesh == null) return null;

            if (Mesh.uv == null)
            {
                Debug.LogWarning("The UV of the GameObjcet \"" + GO.name + "\" is null.");
            }

            return this.Mesh.uv;
        }

        // The array must keep the quad's four-corner order: upper-right, upper-left, lower-right,
        // lower-left.
        set
        {
            if (Mesh != null)
            {
                Mesh.uv = value;
            }
        }
    }

    /// <summary>
    /// <en>Reverse the UV along the Y axis.</en>
    /// </summary>
    public void UVReRight()
    {
        if (UV != null)
        {
            // Swaps the two corners of each row, mirroring the image left to right.
            UV = new Vector2[] { UV[1], UV[0], UV[3], UV[2] };
        }
    }

    /// <summary>
    /// <en>Reverse the UV along the X axis.</en>
    /// </summary>
    public void UVReDown()
    {
        if (UV != null)
        {
            // Swaps the top pair with the bottom pair, mirroring the image top to bottom.
            UV = new Vector2[] { UV[2], UV[3], UV[0], UV[1] };
        }
    }
    #endregion

    /// <summary>
    /// <en>Create two triangles in 2D world.</en>
    /// </summary>
    protected Mesh Get2DMesh()
    {
        Mesh newMesh = new Mesh();

        newMesh.Clear();

        newMesh.vertices = Get2DMeshVertices(MeshPivot.MiddleCenter);

        // Vertex 0 is upper-right, 1 upper-left, 2 lower-right and 3 lower-left. These two
        // triangles wind clockwise as seen from negative z, which Unity treats as the front face
        // for a camera looking down positive z.
        newMesh.triangles = new Int32[] { 0, 2, 3, 0, 3, 1 };

        newMesh.uv = new Vector2[] { new Vector2(1, 1), new Vector2(0, 1), new Vector2(1, 0), new Vector2(0, 0) };

        // The normals point to negative z, toward that camera.
        newMesh.normals = new Vector3[] { -Vector3.forward, -Vector3.forward, -Vector3.forward, -Vector3.forward };

        // Bounds are recomputed from the new vertices so culling uses the quad's real extent.
        newMesh.RecalculateBounds();

        newMesh.Optimize();

        return newMesh;
    }

    /// <summary>
    /// Returns the unit square shifted so the named pivot sits at the origin, always in the corner
    /// order upper-right, upper-left, lower-right, lower-left that the triangles and UVs rely on.
    /// Example: TopLeft puts the upper-left corner at (0,0), so the quad spans x 0 to 1 and y -1 to
    /// 0.
    /// </summary>
    protected Vector3[] Get2DMeshVertices(MeshPivot iMeshPivot)
    {
        Vector3[] vertices;

        switch (iMeshPivot)
        {
            case MeshPivot.TopLeft:
                vertices = new Vector3[] { new Vector3(1, 0, 0), new Vector3(0, 0, 0), new Vector3(1, -1, 0), new Vector3(0, -1, 0) };
                break;
            case MeshPivot.TopCenter:
                vertices = new Vector3[] { new Vector3(0.5f, 0, 0), new Vector3(-0.5f, 0, 0), new Vector3(0.5f, -1, 0), new Vector3(-0.5f, -1, 0) };
                break;
            case MeshPivot.TopRight:
                vertices = new Vector3[] { new Vector3(0f, 0, 0), new Vector3(-1, 0, 0), new Vector3(0f, -1, 0), new Vector3(-1, -1, 0) };
                break;

            case MeshPivot.MiddleLeft:
                vertices = new Vector3[] { new Vector3(1, 0.5f, 0), new Vector3(0, 0.5f, 0), new Vector3(1, -0.5f, 0), new Vector3(0, -0.5f, 0) };
                break;
            case MeshPivot.MiddleCenter:
                vertices = new Vector3[] { new Vector3(0.5f, +0.5f, 0), new Vector3(-0.5f, +0.5f, 0), new Vector3(0.5f, -0.5f, 0), new Vector3(-0.5f, -0.5f, 0) };
                break;
            case MeshPivot.MiddleRight:
                vertices = new Vector3[] { new Vector3(0f, 0.5f, 0), new Vector3(-1f, 0.5f, 0), new Vector3(0f, -0.5f, 0), new Vector3(-1f, -0.5f, 0) };
                break;

            case MeshPivot.BottomLeft:
                vertices = new Vector3[] { new Vector3(1, 1, 0), new Vector3(0f, 1, 0), new Vector3(1, 0f, 0), new Vector3(0f, 0f, 0) };
                break;
            case MeshPivot.BottomCenter:
                vertices = new Vector3[] { new Vector3(0.5f, 1, 0), new Vector3(-0.5f, 1, 0), new Vector3(0.5f, 0f, 0), new Vector3(-0.5f, 0f, 0) };
                break;
            case MeshPivot.BottomRight:
                vertices = new Vector3[] { new Vector3(0f, 1, 0), new Vector3(-1, 1, 0), new Vector3(0f, 0f, 0), new Vector3(-1, 0f, 0) };
                break;
            default:
                // An unknown pivot yields null after a warning.
                Debug.LogWarning("No support the pivot of the direction.");
                return null;
        }

        return vertices;
    }
}

public enum MeshPivot
{
    TopLeft,
    TopCenter,
    TopRight,
    MiddleLeft,
    MiddleCenter,
    MiddleRight,
    BottomLeft,
    BottomCenter,
    BottomRight,
}
