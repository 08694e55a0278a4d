/*
 * Gives global access to one scene singleton through QFramework's MonoSingletonProperty; its init
 * hook does nothing.
 */
using QFramework;
using UnityEngine;
// code automatic generation

public class Eagle : MonoBehaviour, ISingleton
{
    void ISingleton.OnSingletonInit()
    {
    }

    public static Eagle Instance
    {
        get { return MonoSingletonProperty<Eagle>.Instance; }
    }
}
