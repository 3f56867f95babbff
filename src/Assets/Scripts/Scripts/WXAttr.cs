/*
 * Seven implicit codes: 无 is 0, the rest count up to 6.
 */
using UnityEngine;

public enum WXAttr {
	无=0,
	金,
	木,
	水,
	火,
	土,
	混元
}
