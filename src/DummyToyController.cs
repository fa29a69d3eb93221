/*
 * An empty ConveyorBeltItem subtype; lane-changing toys cast their placeholder lane item to it.
 */
namespace NordeTix
{
    public class DummyToyController : ConveyorBeltItem
    {
    }
}
