/*
 * A Box subclass with no members of its own, so it behaves exactly like Box.
 */
using UnityEngine;

public class ConsoleBox : Box
{
}
