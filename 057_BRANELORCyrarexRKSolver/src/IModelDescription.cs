namespace BRANELOR.Cyrarex.RKSolver
{
    /// <summary>The model being built: the generators add nodes, elements, labels, sets and geometric sets through it.</summary>
    public interface IModelDescription
    {
        void AddNodeDirect(int nodeNumber, double x, double? y, double? z, int reference);

        void AddElementDirect(int elementNumber, int firstNode, int secondNode);

        void AddNodeLabel(string label, int nodeNumber);

        void AddOrUpdateSetDefinition(string setName, int firstElement, int lastElement);

        void AddGeometricSet(string setName, GeometricInfo info);
    }
}
