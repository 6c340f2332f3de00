/*
 * The timed items an item ball drops; None while no item runs.
 */
public enum ItemType
{
    None,
    Wingman,
    Ice,
    Bomb,
    Meteor,
    Magnet,
    Small,
    Scatter,
    Follow,
}
