/*
 * Minimal contract for any UI that can be closed with a single Close call.
 */
using UnityEngine;

public interface IBackUI
{
    void Close();
}
