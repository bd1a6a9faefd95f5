/*
 * Adds nothing to TeamBase and uses all of its behaviour unchanged.
 */
using UnityEngine;

public class HunZhanTeamController : TeamBase
{
}
