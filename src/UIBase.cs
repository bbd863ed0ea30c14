/*
 * Abstract base for UI panels: subclasses implement Show, Hide and Initialize. UITransform caches
 * the transform on first access.
 */
using UnityEngine;

public abstract class UIBase : MonoBehaviour {
    [HideInInspector]
    public Transform _uiTrans;

    public bool _bInitialized = false;

    public Transform UITransform {
        get {
            if (_uiTrans == null) {
                _uiTrans = transform;
            }
            return _uiTrans;
        }
    }

    public abstract void Show();

    public abstract void Hide();

    public abstract void Initialize();
}
