/*
 * Ladder self row with no members of its own, so Init stays the empty base version.
 */
using UnityEngine;

public class SelfRankLadderItem : SelfRankItem
{
  
}
