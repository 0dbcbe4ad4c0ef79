using System;

namespace Privotor.Services.Results
{
    /// <summary>
    /// Un movimiento de la cuenta corriente de un colaborador.
    /// </summary>
    public class CCItem
    {
        public string Id { get; set; }
        public DateTime Fecha { get; set; }
        public string Description { get; set; }
        public float Debe { get; set; }
        public float Haber { get; set; }

        public CCGridItem ToGrid()
        {
            return new CCGridItem
            {
                Id = Id,
                Fecha = Fecha.ToString("dd/MM/yyyy"),
                Description = Description,
                Debe = Debe == 0 ? string.Empty : Debe.ToString("0.00"),
                Haber = Haber == 0 ? string.Empty : Haber.ToString("0.00")
            };
        }
    }

    /// <summary>
    /// El movimiento tal como se muestra en una grilla: fecha e importes como texto, vacíos en cero.
    /// </summary>
    public class CCGridItem
    {
        public string Id { get; set; }
        public string Fecha { get; set; }
        public string Description { get; set; }
        public string Debe { get; set; }
        public string Haber { get; set; }
    }

    /// <summary>
    /// Un movimiento de la cuenta corriente de un cliente.
    /// </summary>
    public class ClientCCItem
    {
        public string Cliente { get; set; }
        public string Contribuyente { get; set; }
        public string Descripcion { get; set; }
        public float Debe { get; set; }
        public float Haber { get; set; }
        public DateTime Fecha { get; set; }
    }

    /// <summary>
    /// Avance de la reparación de carpetas: carpetas creadas, porcentaje y carpeta actual.
    /// </summary>
    public class FixFolderResult
    {
        public int Fixes { get; set; }
        public int Progress { get; set; }
        public string Now { get; set; }
    }
}
