using DataAcces.DAO;

namespace ServidorBusNet.Compartilhados
{
    /// <summary>
    /// DAO de leitura compartilhado pelas threads (o DAOCarregamento não guarda estado).
    /// </summary>
    public static class Comp_DaoCarregamento
    {
        public static DAOCarregamento daoCarregamento = new DAOCarregamento();
    }
}
