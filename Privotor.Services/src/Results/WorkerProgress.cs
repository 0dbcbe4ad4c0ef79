using System;

namespace Privotor.Services.Results
{
    /// <summary>
    /// Avance de un colaborador en sus PPS abiertas; los progresos van de 0 a 100.
    /// </summary>
    public class WorkerProgress
    {
        public int Orders { get; set; }
        public int Items { get; set; }
        public int FinishedItems { get; set; }
        public DateTime EstimatedEnd { get; set; }
        public float RealProgress { get; set; }
        public float EstimatedProgress { get; set; }
    }
}
