namespace DataAcces.Entidades.Auxiliares.ENum
{

    public enum ELinhaAtivacao
    {
        stInativa,
        stAtivando,
        stAtivada
    }

}
