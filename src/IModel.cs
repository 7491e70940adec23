/*
 * A model of the MVC layer: ModelContainer creates it lazily with new() and calls Initial once.
 */
public interface IModel
{
    void Initial();
}
