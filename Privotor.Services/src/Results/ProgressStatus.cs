/*
 * Lists progress states from Adelantado down to Pesimo, plus SinEmpezar.
 */
namespace Privotor.Services.Results
{
    public enum ProgressStatus
    {
        Adelantado,
        Bien,
        Regular,
        Mal,
        Pesimo,
        SinEmpezar
    }
}
