/*
 * Callback shape that takes one untyped payload; each caller decides what data holds.
 */
namespace RalbeVex.Public
{
    public delegate void AY_EventHandler(object data);
}
