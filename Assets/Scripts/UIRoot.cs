/*
 * Base for interface elements that wraps one lazily created GameObject. CreateGO must be set by a
 * subclass or caller. The first call to CheckGOIsNull, which every property runs, builds the
 * object through that delegate and stores it in m_go. Each accessor then reads or writes the
 * object's transform, renderer or material. When no object could be made, getters return zero
 * values or null and setters do nothing.
 */
using UnityEngine;
using System;

public abstract class UIRoot
{
    GameObject m_go;
    public Func<GameObject> CreateGO;

    protected UIRoot() { }

    #region The public interface
    public GameObject GO { get { CheckGOIsNull(); return m_go; } }

    public Boolean Active
    {
        get { return CheckGOIsNull() ? false : GO.active; }
        set { if (!CheckGOIsNull()) GO.active = value; }
    }

    /// <summary>
    /// Uses m_go directly, so it never builds an object that was not created yet.
    /// </summary>
    public void Destroy()
    {
        GameObject.Destroy(m_go);
    }

    /// <summary>
    /// Returns true only when no object exists after the creation attempt, so callers use it as a
    /// guard before touching GO.
    /// </summary>
    public Boolean CheckGOIsNull()
    {
        if (m_go == null)
        {
            if (CreateGO != null) ResoureUtility.CheckObject<GameObject>(CreateGO, ref m_go);
            else Debug.LogError("The delegate \"CreateGO\" isn't set yet");
        }

        if (m_go == null) return true;

        return false;
    }

    public Transform Transform
    {
        get { return CheckGOIsNull() ? null : GO.transform; }
    }

    public Transform Parent
    {
        get { return Transform == null ? null : Transform.parent; }
        set { if (Transform != null) Transform.parent = value; }
    }

    public Vector3 RealPosition
    {
        get { return CheckGOIsNull() ? new Vector3() : GO.transform.position; }
        set { if (!CheckGOIsNull()) GO.transform.position = value; }
    }

    public Vector3 LocalPosition
    {
        get { return CheckGOIsNull() ? new Vector3() : GO.transform.localPosition; }
        set { if (!CheckGOIsNull()) GO.transform.localPosition = value; }
    }

    /// <summary>
    /// The getter divides world x and y by the screen size in pixels. The setter converts through
    /// GUIUtility.TransformPositionGUIToReal and keeps the current world z from LayerZ.
    /// </summary>
    public Vector2 GUIPosition
    {
        get
        {
            if (CheckGOIsNull()) return new Vector2();

            return new Vector2(GO.transform.position.x / Screen.width, GO.transform.position.y / Screen.height);
        }

        set
        {
            if (!CheckGOIsNull()) GO.transform.position = GUIUtility.TransformPositionGUIToReal(value, LayerZ);
        }
    }

    public Vector3 GUILocalPosition
    {
        set
        {
            if (!CheckGOIsNull())
            {
                GO.transform.localPosition = GUIUtility.TransformPositionGUIToReal(value, GO.transform.localPosition.z);
            }
        }
    }

    public Single LayerZ
    {
        get { return CheckGOIsNull() ? 0 : GO.transform.position.z; }
        set
        {
            // Only world z changes; x and y stay as they are.
            if (CheckGOIsNull()) return;

            Vector3 vec = GO.transform.position;
            vec.z = value;
            GO.transform.position = vec;
        }
    }

    /// <summary>
    /// Reads and writes the local Euler angles, relative to the parent.
    /// </summary>
    public Vector3 RealRotation
    {
        get { return CheckGOIsNull() ? new Vector3() : GO.transform.localEulerAngles; }
        set { if (!CheckGOIsNull()) GO.transform.localEulerAngles = value; }
    }

    public Vector3 RelativeRotation
    {
        // Each assignment turns the object further by the given angles instead of setting them, so
        // assigning the same value twice doubles the turn.
        set { if (!CheckGOIsNull()) GO.transform.Rotate(value); }
    }

    public Vector3 LocalScale
    {
        get { return CheckGOIsNull() ? new Vector3() : GO.transform.localScale; }
        set { if (!CheckGOIsNull()) GO.transform.localScale = value; }
    }

    public Renderer Renderer
    {
        get
        {
            if (CheckGOIsNull()) return null;

            // A missing renderer is only logged. Null is still returned, and the Material,
            // Texture, Shader and Color members then do nothing.
            if (GO.renderer == null)
            {
                Debug.LogWarning("The renderer of the GameObjcet(" + GO.name + ") is null.");
            }

            return GO.renderer;
        }
    }

    public Material Material
    {
        get
        {
            if (Renderer == null) return null;

            if (Renderer.material == null)
            {
                Debug.LogWarning("The material of the GameObjcet(" + GO.name + ") is null.");
            }

            return Renderer.material;
        }

        set { if (Renderer != null) Renderer.material = value; }
    }

    public Texture2D Texture
    {
        // Texture, Shader and Color all go through Material, so they act on whatever Material
        // returns and do nothing when there is no renderer.
        set { if (Material != null) Material.mainTexture = value; }
    }

    public Shader Shader
    {
        set { if (Material != null) Material.shader = value; }
    }

    public Color Color
    {
        set { if (Material != null) Material.color = value; }
    }
    #endregion
}
