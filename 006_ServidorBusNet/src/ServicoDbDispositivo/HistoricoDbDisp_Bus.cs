using DataAcces.Entidades.Historico;
using LogBusNet.log;
using ServidorBusNet.Compartilhados;
using ServidorBusNet.Compartilhados.Metodos;
using ServidorBusNet.ServicoDbDispositivo.Entidades;
using System;
using System.Collections.Generic;
using System.Linq;


namespace ServidorBusNet.ServicoDbDispositivo
{
    public static class HistoricoDbDisp_Bus
    {
        public static void PreparaProcessamento(List<VeiculoBusNet_dbDisp> ListaVeiculosParam, Logger Log)
        {
            // The lock covers the whole loop and the count log, so other code locking the same
            // object sees the list only after every vehicle of this batch has been appended.
            lock (Comp_ListaVeiculos.SecaoCriticaListaVeiculoBusNet)
            {

                foreach (var vei in ListaVeiculosParam)
                {
                    if (Comp_ListaVeiculos.TodosVeiculos) ConverteProcessamento(vei, Log);
                    else
                    {
                        if (Comp_ListaVeiculos.HashVeiculosLiberados.Contains(vei.Codigo))
                            ConverteProcessamento(vei, Log);
                    }
                }

           
                // Logs the size of the whole shared list after this batch, which may include
                // entries added before this call.
                Log.Log("ListaVeiculoBusNet.Count = " + Comp_ListaVeiculos.ListaVeiculoBusNet.Count);

            }
        }

        public static void ConverteProcessamento(VeiculoBusNet_dbDisp vei,Logger Log)
        {
           

            VeiculoBusNet veiRef = new VeiculoBusNet();

            veiRef.Codigo = vei.Codigo;

            veiRef.DataUltimoPeriodicoConhecido = vei.DataUltimoPeriodicoConhecido;

            veiRef.DataUltimoPeriodicoConhecidoGMT = vei.DataUltimoPeriodicoConhecidoGMT;

            // Both reprocessing flags start false on every converted vehicle.
            veiRef.Reprocesso = false;

            veiRef.ReprocessoAcumulado = false;

            // The Imei is looked up once per vehicle by its code and then copied into each history
            // point below.
            veiRef.Imei = Comp_Metodos.GetImei(veiRef.Codigo, Log);

            //verifica se o dado recebido é histórico
            if (vei.HistoricoPeriodico == EHistoricoPeriodicoNet_dbDisp.HistoricoNet || vei.HistoricoPeriodico == EHistoricoPeriodicoNet_dbDisp.PeriodicoNet)
            {
                // Maps the database enum onto the server enum; only these two values reach this
                // branch.
                veiRef.HistoricoPeriodico = (vei.HistoricoPeriodico == EHistoricoPeriodicoNet_dbDisp.HistoricoNet) ? EHistoricoPeriodicoNet.HistoricoNet : EHistoricoPeriodicoNet.PeriodicoNet;

                for (Int32 i = 0; i < vei.ListaHistoricosBus.Count; i++)
                {
                    HistoricoBusNet hisRef = new HistoricoBusNet();
                    hisRef.DataHora = vei.ListaHistoricosBus[i].DataHora;

                    hisRef.DataHora_Gmt = vei.ListaHistoricosBus[i].DataHoraGmt;

                    // A GMT time equal to DateTime.MinValue is treated as missing and replaced by
                    // the local DataHora of the same record.
                    if (vei.ListaHistoricosBus[i].DataHoraGmt == DateTime.MinValue)
                        hisRef.DataHora_Gmt = vei.ListaHistoricosBus[i].DataHora;

                    hisRef.Latitude = vei.ListaHistoricosBus[i].Latitude;

                    hisRef.Longitude = vei.ListaHistoricosBus[i].Longitude;

                    hisRef.Velocidade = vei.ListaHistoricosBus[i].Velocidade;

                    hisRef.Parado = vei.ListaHistoricosBus[i].Parado;

                    hisRef.Chuva = vei.ListaHistoricosBus[i].Chuva;

                    hisRef.AberturaPorta = vei.ListaHistoricosBus[i].AberturaPorta;

                    hisRef.FechamentoPorta = vei.ListaHistoricosBus[i].FechamentoPorta;

                    hisRef.Hodometro = vei.ListaHistoricosBus[i].Hodometro;

                    hisRef.Horimetro = vei.ListaHistoricosBus[i].Horimetro;

                    hisRef.HodometroSobra = vei.ListaHistoricosBus[i].HodometroSobra;

                    hisRef.Consumo = vei.ListaHistoricosBus[i].Consumo;

                    hisRef.ConsumoAbsoluto = vei.ListaHistoricosBus[i].ConsumoAbsoluto;

                    // Direcao is set to -1 on every converted point.
                    hisRef.Direcao = -1;

                    //Imei do dispositivo
                    hisRef.ImeiDispositivo = veiRef.Imei;

                    //Lista RFID
                    for (Int32 j = 0; j < vei.ListaHistoricosBus[i].ListaRFID.Count; j++)
                    {
                        // RFID entries are copied one by one into the new point's list, which this
                        // loop expects HistoricoBusNet to have created already.
                        hisRef.ListaRFID.Add(vei.ListaHistoricosBus[i].ListaRFID[j]);
                    }

                    veiRef.ListaHistoricosBus.Add(hisRef);
                }
            }
            else
            {

                // Any value other than HistoricoNet or PeriodicoNet is handled as a periodic
                // without history.
                Log.Log("recebeu PeriodicoSemHistoricoNet para veículo = " + vei.Codigo.ToString() + " DataUltimoPeriodicoConhecido = " + vei.DataUltimoPeriodicoConhecido.ToString() + " DataUltimoPeriodicoConhecidoGMT = " + vei.DataUltimoPeriodicoConhecidoGMT.ToString() + " Tamanho pacote historico = " + vei.ListaHistoricosBus.Count.ToString());
                veiRef.HistoricoPeriodico = EHistoricoPeriodicoNet.PeriodicoSemHistoricoNet;
                HistoricoBusNet hisRef = new HistoricoBusNet();
                // The single point takes both of its times from the vehicle's last known periodic
                // rather than from any record.
                hisRef.DataHora = veiRef.DataUltimoPeriodicoConhecido;

                // Position comes from the first record only when one exists; with an empty list,
                // latitude and longitude keep their default values, and no other point field is
                // filled.
                if (vei.ListaHistoricosBus.Count > 0)
                {
                    hisRef.Latitude = vei.ListaHistoricosBus[0].Latitude;
                    hisRef.Longitude = vei.ListaHistoricosBus[0].Longitude;
                }
                hisRef.DataHora_Gmt = veiRef.DataUltimoPeriodicoConhecidoGMT;
                veiRef.ListaHistoricosBus.Add(hisRef);
            }

            //adiciona o veículo a ListaVeiculoBusNet
            Comp_ListaVeiculos.ListaVeiculoBusNet.Add(veiRef);

            #region Logs
            // These logs read the original vei records, not the converted copy, so DataHoraGmt is
            // shown before the MinValue fallback is applied.
            if (vei.HistoricoPeriodico == EHistoricoPeriodicoNet_dbDisp.PeriodicoNet)
            {
               if (vei.ListaHistoricosBus.Count > 0)
               Log.Log("recebeu periodico para veículo = " + vei.Codigo.ToString() + " - DataHora = " + vei.ListaHistoricosBus[0].DataHora.ToString() + " - DataHora_Gmt = " + vei.ListaHistoricosBus[0].DataHoraGmt.ToString() + " - Hodometro = " + vei.ListaHistoricosBus[0].Hodometro.ToString());
            }
            else if (vei.HistoricoPeriodico == EHistoricoPeriodicoNet_dbDisp.HistoricoNet)
            {
                // The Count guard is needed because indexing [0] and Last() would throw on an
                // empty list; the ForEach below runs regardless and simply logs nothing when the
                // list is empty.
                if(vei.ListaHistoricosBus.Count > 0)
                Log.Log("recebeu histórico para veículo = " + vei.Codigo.ToString() + " DataUltimoPeriodicoConhecido = " + vei.DataUltimoPeriodicoConhecido.ToString() + " DataUltimoPeriodicoConhecidoGMT = " + vei.DataUltimoPeriodicoConhecidoGMT.ToString() + " Tamanho pacote historico = " + vei.ListaHistoricosBus.Count.ToString()
                    + " datahora Ini = " + vei.ListaHistoricosBus[0].DataHora.ToString() + " datahora Fim = " + vei.ListaHistoricosBus.Last().DataHora.ToString()
                    + " DataHora_Gmt Ini = " + vei.ListaHistoricosBus[0].DataHoraGmt.ToString() + " DataHora_Gmt Fim = " + vei.ListaHistoricosBus.Last().DataHoraGmt.ToString()
                    + " hodometro ini = " + vei.ListaHistoricosBus[0].Hodometro.ToString() + " hodometro fim = " + vei.ListaHistoricosBus.Last().Hodometro.ToString());

                vei.ListaHistoricosBus.ForEach(x => Log.Log(" Ponto histórico = " + x.DataHora.ToString() + " Ponto histórico_Gmt = " + x.DataHoraGmt.ToString() + " - Consumo = " + x.Consumo + " - ConsumoAbsoluto = " + x.ConsumoAbsoluto + " - hodometro = " + x.Hodometro.ToString() + " - HodometroSobra = " + x.HodometroSobra.ToString() + " - horimetro = " + x.Horimetro.ToString()));
            }
            #endregion
        }
    }
}
