/*
 * A UIRect that can receive mouse presses. The constructors only forward to UIRect, and the
 * Collider and OnMouse properties attach their components on first access. Reading OnMouse first
 * goes through Collider, because Unity sends mouse callbacks only to objects with a collider. Any
 * read also builds the game object through UIRoot if it does not exist yet. Callers subscribe to
 * the OnMouse events to react to presses.
 */
using System;
using UnityEngine;

public class UIButton : UIRect
{
    BoxCollider m_collider;
    OnMouse m_onMouse;

    /// <summary>
    /// <en>The rectangle class, create the quad that the size is file texture set.</en>
    /// </summary>
    /// <param name="iMaterial">The material of the rect.</param>
    /// <param name="iTexture">The texture of the rect.</param>
    /// <param name="iName">The game object name, null is not effect.</param>
    public UIButton(Material iMaterial, Texture2D iTexture, SCALE_RATIO iScaleType, String iName = null) :
        base(iMaterial, iTexture, iScaleType, iName) { }

    /// <summary>
    /// <en>The rectangle class, create the quad of the size has been set.</en>
    /// </summary>
    /// <param name="iMaterial">The material of the rect.</param>
    /// <param name="iTexture">The texture of the rect.</param>
    /// <param name="iSize">The size of the rect.</param>
    /// <param name="iName">The game object name, null is not effect.</param>
    public UIButton(Material iMaterial, Texture2D iTexture, Vector2 iSize, SCALE_RATIO iScaleType, String iName = null) :
        base(iMaterial, iTexture, iSize, iScaleType, iName) { }

    /// <summary>
    /// <en>The rectangle class, create the quad that the size is file texture set.</en>
    /// </summary>
    /// <param name="iMaterial">The material of the rect.</param>
    /// <param name="iTexture">The texture of the rect.</param>
    /// <param name="iName">The game object name, null is not effect.</param>
    public UIButton(Material iMaterial, Texture2D iTexture, Vector2[] iUV, SCALE_RATIO iScaleType, String iName = null) :
        base(iMaterial, iTexture, iUV, iScaleType, iName)
    {
    }

    /// <summary>
    /// <en>The rectangle class, create the quad of the size has been set.</en>
    /// </summary>
    /// <param name="iMaterial">The material of the rect.</param>
    /// <param name="iTexture">The texture of the rect.</param>
    /// <param name="iName">The game object name, null is not effect.</param>
    public UIButton(Material iMaterial, Texture2D iTexture, Vector2[] iUV, Vector2 iSize, SCALE_RATIO iScaleType, String iName = null) :
        base(iMaterial, iTexture, iUV, iSize, iScaleType, iName)
    {
    }

    public BoxCollider Collider
    {
        get
        {
            if (CheckGOIsNull()) return null;

            // The component is kept in m_collider so later reads reuse it; null is returned only
            // when the game object cannot be made.
            ResoureUtility.CheckAddComponent<BoxCollider>(GO, ref m_collider);

            return m_collider;
        }
    }

    public OnMouse OnMouse
    {
        get
        {
            // The Collider read runs first, so its component step happens before OnMouse is
            // attached; a null collider stops here.
            if (Collider == null) return null;

            ResoureUtility.CheckAddComponent<OnMouse>(GO, ref m_onMouse);

            return m_onMouse;
        }
    }
}
