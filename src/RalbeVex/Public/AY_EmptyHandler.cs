/*
 * Listener type for AY_EventDispatcher events that carry no data.
 */
namespace RalbeVex.Public
{
    public delegate void AY_EmptyHandler();
}
