/*
 * Declares an empty MonoBehaviour component in the FMod namespace.
 */
using UnityEngine;

namespace FMod
{
	public class SaveScreenshotToPC : MonoBehaviour
	{

	}
}
