// DO NOT DELETE - leave these in even if empty
// Based on http://wiki.unity3d.com/index.php/CallBackObject

public delegate void Callback ();
/// <summary>
/// These overloads share one name and differ by type parameter count, for one to three arguments.
/// </summary>
public delegate void Callback<T> (T arg1);
public delegate void Callback <T,U>(T arg1, U arg2);
public delegate void Callback <T,U,V>(T arg1, U arg2, V arg3);
