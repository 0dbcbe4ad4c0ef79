using Privotor.Entities;

namespace Privotor.Services.Results
{
    /// <summary>
    /// Un item de un PPS junto a la tarea que le corresponde.
    /// </summary>
    public class JobAndOrderItem
    {
        public Job Job { get; private set; }
        public Orderitem Item { get; private set; }

        /// <summary>
        /// Nombre del colaborador del item; vacío cuando no tiene o no se pidió.
        /// </summary>
        public string WorkerName { get; private set; }

        public JobAndOrderItem(Job job, Orderitem item)
        {
            Job = job;
            Item = item;
            WorkerName = string.Empty;
        }

        public JobAndOrderItem(ISessionManager session, IUserService user, Job job, Orderitem item)
            : this(job, item)
        {
            if (session.IsLogged && !string.IsNullOrEmpty(item.Worker))
            {
                WorkerName = user.GetUserFullname(item.Worker);
            }
        }
    }
}
