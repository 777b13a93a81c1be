// Stand-in for the parameters manager's file access until the file encoders are registered by name in data/.
namespace ParametersManager.Valorizations.Model
{
    /// <summary>
    /// IModel.GetFileContent runs the encoder registered under a file name; the model's own member, once it
    /// exists, takes the place of this extension. Here no encoder is registered, so no file can be made.
    /// </summary>
    public static class ModelFiles
    {
        public static byte[] GetFileContent(this IModel model, string fileName, string version, string useCase)
        {
            return null;
        }
    }
}
