/*
 * Empty component with only a parameterless constructor.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIF_Sing : MonoBehaviour
{
	public UIF_Sing(){}
}
