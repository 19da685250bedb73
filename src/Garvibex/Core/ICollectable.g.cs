namespace Garvibex.Core{
    public interface ICollectable
    {
        int ID { get; }
        Coordinate Coord { get; }
    }
}
