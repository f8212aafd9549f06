using System.IO;


namespace BeldeVia
{
    /// <summary>
    /// Access and manipulate all models of a workspace.
    /// </summary>
    public interface IModelList : INameList<IModel>
    {
        /// <summary>
        /// Adds a new model to the workspace and returns a reference to that object.
        /// </summary>
        /// <param name="name">Name of model to be added.</param>
        /// <param name="type">The type of model to be added.</param>
        /// <returns>Model reference of type IModel.</returns>
        IModel Add(string name, ModelType type = ModelType.Node);

        /// <summary>
        /// Imports a model from a Red-file.
        /// </summary>
        /// <param name="name">Name of the model to be imported.</param>
        /// <param name="data">Input stream of a .red file.</param>
        /// <returns>Model reference of type IModel.</returns>
        IModel Add(string name, Stream data);

        /// <summary>
        /// Removes a model from the workspace.
        /// </summary>
        /// <param name="name">Name of the model to be removed.</param>
        void Remove(string name);
    }
}
