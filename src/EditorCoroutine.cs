/*
 * Empty class with no members or behaviour.
 */
using UnityEngine;

public class EditorCoroutine
{
}
