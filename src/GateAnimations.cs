/*
 * Drives two gate setups from the colliders this object's trigger touches. Entering a collider
 * tagged triggerwall fires open on _openGate, and leaving it fires close. triggerwall1 fires
 * matching open and close triggers on both _open2gate and _rod2gate.
 */
using UnityEngine;


public class GateAnimations : MonoBehaviour
{
    public Animator _openGate;
    public Animator _closeGate;
    public Animator _open2gate;
    public Animator _rod2gate;
    void OnTriggerEnter(Collider trigger1)
    {
        if (trigger1.tag == "triggerwall")
        {
            _openGate.SetTrigger("open");
        }
            
        if (trigger1.tag == "triggerwall1")
        {
            
            _open2gate.SetTrigger("opengate");
            _rod2gate.SetTrigger("openrod");
        }
    }
    void OnTriggerExit(Collider trigger2)
        {
            if (trigger2.tag == "triggerwall")
            {
                
                _openGate.SetTrigger("close");
            }
                
            if (trigger2.tag == "triggerwall1")
            {
                
                _open2gate.SetTrigger("closegate");
                _rod2gate.SetTrigger("closerod");
            }
        }
}
