/*
 * Plain data record of a tuning part's type, levels, values and pieces.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class TuningPart {
    public int MaxLevel;
    public int Level;
    public TuningPartType Type;
    public List<TuningPartValue> Values;
    public int Pieces;
}
