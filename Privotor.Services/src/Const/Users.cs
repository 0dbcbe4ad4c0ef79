namespace Privotor.Services.Const
{
    public static class Users
    {
        /// <summary>
        /// Subcarpetas que se crean en la carpeta de cada período de un contribuyente.
        /// </summary>
        public static readonly string[] ClientFolders = new string[] { "Entrada", "Salida" };
    }
}
