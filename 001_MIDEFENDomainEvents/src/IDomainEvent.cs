namespace MIDEFEN.DomainEvents
{
    /// <summary>
    /// Marks a type as an event that DomainEvents can raise and that handlers can be registered for.
    /// </summary>
    public interface IDomainEvent
    {
    }
}
