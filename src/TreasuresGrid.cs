/*
 * An empty UIGrid subclass that adds no members or behavior.
 */
using DG.Tweening;

using UnityEngine;

public class TreasuresGrid : UIGrid {}
