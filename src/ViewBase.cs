/*
 * Base for views: UIManager calls Init then OnRegister on Show, and OnUnRegister then Exit on
 * close.
 */
using UnityEngine.UI;
using UnityEngine;
public abstract class ViewBase
{

    public virtual void Init() { }
    public virtual void OnRegister() { }
    public virtual void OnUnRegister() { }
    public virtual void BackToMe() { }
    public virtual void Exit() { }
}
