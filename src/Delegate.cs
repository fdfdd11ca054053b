using UnityEngine;

/// <summary>
/// The game's callback types. Global, so that it is not mistaken for System.Delegate in files that
/// use System. SafeCall invokes a callback only when it is set.
/// </summary>
public static class Delegate
{
    public delegate void VoidDelegate();

    public delegate void GameObjectDelegate(GameObject _go);

    public delegate void IntDelegate(int _value);

    public delegate void BooleanDelegate(bool _value);

    public delegate void ActionDelegate(System.Action _onDone);

    public static void SafeCall(this VoidDelegate _callback)
    {
        if (_callback != null)
        {
            _callback();
        }
    }

    public static void SafeCall(this IntDelegate _callback, int _value)
    {
        if (_callback != null)
        {
            _callback(_value);
        }
    }

    public static void SafeCall(this BooleanDelegate _callback, bool _value)
    {
        if (_callback != null)
        {
            _callback(_value);
        }
    }
}
