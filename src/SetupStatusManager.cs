/*
 * Holds one static status value, starting at zero, that all code shares.
 */
using UnityEngine;

public class SetupStatusManager {
    public static int status = 0;
}
