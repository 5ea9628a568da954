/*
 * Defines six ordered importance levels as integer constants, rising by one from none (0) to max
 * (5).
 */
using UnityEngine;

public class Importance
{
    public static readonly int IMPORTANCE_NONE = 0;

    public static readonly int IMPORTANCE_MIN = 1;

    public static readonly int IMPORTANCE_LOW = 2;

    public static readonly int IMPORTANCE_DEFAULT = 3;

    public static readonly int IMPORTANCE_HIGH = 4;

    public static readonly int IMPORTANCE_MAX = 5;
}
