/*
 * Species and sex enumerations; Sex names become resource folder names.
 */
using UnityEngine;

public class ProfilePicParts
{
	public enum Species
	{
		HUMAN,
		RIGELLIAN,
		GELDAR,
		XXTHXX,
		EMOID,
		KRONGIAN,
		CUBES,
		PESCES,
	}

	public enum Sex
	{
		SEX_FEMALE,
		SEX_MALE,
	}
}
