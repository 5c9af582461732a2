/*
 * Marks the timed behaviours (ActionsForTime and the TransitionAction family).
 */
public interface IBehaviour
{
}
