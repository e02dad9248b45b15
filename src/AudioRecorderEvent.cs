/*
 * A serializable UnityEvent with no arguments, so listeners can be set in the Inspector.
 */
using System;
using UnityEngine.Events;

[Serializable]
public class AudioRecorderEvent : UnityEvent
{

}
