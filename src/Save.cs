/*
 * Declares a plain summary record of a save (levels completed, device and time as text) and an
 * exception carrying an error and a description, which its ToString appends to the base text.
 */
using System;
using UnityEngine;

public class SaveNiceDescription
{
    public int LevelsCompleted;
    public string Device;
    public string DateTime;
}

public class InvalidSaveException : Exception
{
    public readonly string error;
    public readonly string description;

    public InvalidSaveException(string error, string description)
    {
        this.error = error;
        this.description = description;
    }

    public override string ToString()
    {
        return string.Format("{0}, Error: {1}, Description: {2}", base.ToString(), this.error, this.description);
    }
}
