/*
 * Empty subclass of Prime31's MonoBehaviourGUI, adding no members of its own.
 */
using UnityEngine;
using Prime31;


public class EtceteraGUIManagerTwo : MonoBehaviourGUI
{
}
