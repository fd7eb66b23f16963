/*
 * Interfaces for indexed arrays of DateTime, int or bool values and a three-index int grid; each
 * declares an onchange event typed after its indexer, plus addOnChange taking a parameterless
 * callback.
 */
using System;

public interface IPlayerPreferenceArrayDateTime
{
    event Action<int, DateTime> onchange;
    void addOnChange(Action a);

    DateTime this[int index] { get; set; }
}

public interface IPlayerPreferenceArrayInt
{
    event Action<int, int> onchange;
    void addOnChange(Action a);

    int this[int index] { get; set; }
}

public interface IPlayerPreferenceArrayBool
{
    event Action<int, bool> onchange;
    void addOnChange(Action a);

    bool this[int index] { get; set; }
}

public interface IPlayerPreferenceArray3DInt
{
    event Action<int, int, int, int> onchange;
    void addOnChange(Action a);

    int this[int index1, int index2, int index3] { get; set; }
}
