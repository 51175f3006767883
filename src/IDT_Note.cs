/*
 * Unity component that only stores a text and its note type.
 */
using UnityEngine;

public class IDT_Note : MonoBehaviour {

	public string _Text;
	public IDT_Enums.ENoteType _Type;

}
