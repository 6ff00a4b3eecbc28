/*
 * Stores and edits the time-clock event records (EventoPonto) of an open company, kept as XML
 * files, and starts the application window. EventoPontoBiz calls VerificaTemEmpresaAberta,
 * forwards the request to one shared EventoPontoDataService, and wraps unexpected errors in
 * WKBizException. The data service reads and writes through two XML object caches: one for the
 * company's evPonto.xml and one for the module-level evPonto.xml. EventoPontoCacheAssistant turns
 * each stored element into an EventoPonto and back. Restaura copies module-level events into the
 * company file, linking each copy by IdPadrao. EventoPontoTextBox is an F4 lookup field that
 * validates a typed code through EventoPontoBiz.Existe and loads records by Id through Le.
 */
using System;
using System.Runtime.InteropServices;
using WK;
using WK.Radar;
using WK.Windows.Forms;
using WK.Radar.Biz;
using WK.Radar.Data;
using System.Collections;
using WK.Xml;
using System.Xml;
using WK.Radar.Windows;
using System.ComponentModel;

namespace PNConv1
{
	// TIPO DE EVENTO PONTO
	public enum TipoEventoPonto
	{
		/// <summary>
		/// Nenhum is the value FromXml falls back to when the tipo attribute is absent, and ToXml
		/// removes the attribute for it, so a missing attribute and Nenhum map to each other.
		/// </summary>
		[WK.EnumDescricaoAttribute("(Nenhum)")]
		Nenhum = 0,
		[WK.EnumDescricaoAttribute("Horas diurnas")]
		HorasDiurnas = 1,
		[WK.EnumDescricaoAttribute("Horas noturnas")]
		HorasNoturnas = 2,
		[WK.EnumDescricaoAttribute("Horas extras diurnas")]
		HorasExtrasDiurnas = 3,
		[WK.EnumDescricaoAttribute("Horas extras noturnas")]
		HorasExtrasNoturnas = 4,
		[WK.EnumDescricaoAttribute("Horas faltas/atrasos")]
		HorasFaltasAtrasos = 5,
		[WK.EnumDescricaoAttribute("Horas para compensar")]
		HorasParaCompensar = 6
	}


	// TIPO DE INFLUENCIA NO BANCO DE HORAS
	public enum TipoInfluenciaBancoHoras
	{
		/// <summary>
		/// As with TipoEventoPonto, Nenhum is the read default and is stored by removing the
		/// tipoInfluenciaBancoHoras attribute.
		/// </summary>
		[WK.EnumDescricaoAttribute("(Nenhum)")]
		Nenhum = 0,
		[WK.EnumDescricaoAttribute("Somar")]
		Somar = 1,
		[WK.EnumDescricaoAttribute("Subtrair")]
		Subtrair = 2,
	}

	// BIZ PARA EVENTOS PONTO
	[ClassInterface(ClassInterfaceType.AutoDual)]
	public class EventoPontoBiz : BaseBiz
	{
		/// <summary>
		/// Created once on first use and shared by every EventoPontoBiz instance, so both caches
		/// inside it are shared across the process.
		/// </summary>
		private static EventoPontoDataService dataService = null;

		public EventoPontoBiz() {}

		public EventoPontoBiz(AbreEmpresaResult abreEmpresa) : base(abreEmpresa) {}

		private static EventoPontoDataService DataService 
		{ 
			get 
			{ 
				// Checking and creating inside the lock keeps two threads from each building a
				// service with its own caches. The return after the lock reads a field that this
				// class assigns only once.
				lock(typeof(EventoPontoBiz))
				{
					if (dataService == null)
						dataService = new EventoPontoDataService();
				}
				return dataService; 
			} 
		}
 
		/// <summary>
		/// Each public method follows the same pattern. VerificaTemEmpresaAberta runs before the
		/// try, a WKBizException passes through unchanged via throw;, and any other exception is
		/// wrapped with a message naming the operation.
		/// </summary>
		public EventoPonto Le(ushort id)
		{		
			VerificaTemEmpresaAberta();
			try
			{
				return DataService.Le(Empresa, id);
			}
			catch (WKBizException) { throw; }
			catch (Exception ex) { throw new WKBizException("Não foi possível ler o evento ponto", ex); }
		}
 
		/// <summary>
		/// eventoPonto is passed by ref through to EventoPontoDataService.Grava, which rejects a
		/// code already used by a different Id among the filtered records.
		/// </summary>
		public void Grava(ref EventoPonto eventoPonto)
		{		
			VerificaTemEmpresaAberta();

			try
			{
				DataService.Grava(Empresa, ref eventoPonto);
			}
			catch (WKBizException) { throw; }
			catch (Exception ex) { throw new WKBizException("Não foi possível gravar os dados do evento ponto", ex); }
		}
		
		/// <summary>
		/// Returns only the Id-filtered subset from EventoPontoDataService.Busca; BuscaTodos below
		/// returns every record of the company file.
		/// </summary>
		public EventoPonto[] Busca()
		{
			VerificaTemEmpresaAberta();
			try
			{
				return DataService.Busca(Empresa);
			}
			catch (WKBizException) { throw; }
			catch (Exception ex) { throw new WKBizException("Não foi possível buscar os eventos ponto", ex); }
		}

		public EventoPonto[] BuscaTodos()
		{
			VerificaTemEmpresaAberta();
			try
			{
				return DataService.BuscaTodos(Empresa);
			}
			catch (WKBizException) { throw; }
			catch (Exception ex) { throw new WKBizException("Não foi possível buscar os eventos ponto", ex); }
		}

		/// <summary>
		/// Looks up by Codigo, not Id, and only among the records Busca returns. A record whose Id
		/// falls outside that filter is therefore reported as absent.
		/// </summary>
		public EventoPonto Existe(ushort codigo)
		{
			VerificaTemEmpresaAberta();
			try
			{
				return DataService.Existe(Empresa, codigo);
			}
			catch (WKBizException) { throw; }
			catch (Exception ex) { throw new WKBizException("Não foi possível verificar existência do evento ponto com código " + codigo, ex); }
		}

		/// <summary>
		/// Writes to the module-level file instead of the company file; see
		/// EventoPontoDataService.GravaSistema for what happens when the code already exists there.
		/// </summary>
		public void GravaSistema(ref EventoPonto eventoPonto)
		{		
			VerificaTemEmpresaAberta();
			try
			{
				DataService.GravaSistema(Empresa, ref eventoPonto);
			}
			catch (WKBizException) { throw; }
			catch (Exception ex) { throw new WKBizException("Não foi possível gravar os dados do evento ponto no arquivo de sistema", ex); }
		}

		/// <summary>
		/// Overwrites company records linked to module-level ones and adds the rest; no company
		/// record is deleted.
		/// </summary>
		public void Restaura()
		{
			VerificaTemEmpresaAberta();
			try
			{
				DataService.Restaura(Empresa);
			}
			catch(WKBizException) { throw; }
			catch(Exception ex) { throw new WKBizException("Não foi possível restaurar os eventos ponto do sistema", ex); }
		}
	}

	/// <summary>
	/// Keeps two caches indexed by file path: cache for the company file from LocalArquivo and
	/// cacheSistema for the module file from LocalArquivoSistema. Both use
	/// EventoPontoCacheAssistant, with id as the key attribute.
	/// </summary>
	[ComVisible(false)]
	public class EventoPontoDataService : RadarBaseDataService
	{
		private XmlObjectCacheAllControl cache;
		private XmlObjectCacheAllControl cacheSistema;

		public EventoPontoDataService()
		{
			cache = new XmlObjectCacheAllControl(new EventoPontoCacheAssistant(), "eventosPonto", "eventoPonto", "id");
			cacheSistema = new XmlObjectCacheAllControl(new EventoPontoCacheAssistant(), "eventosPonto", "eventosPonto", "id");
		}
		
		// CACHEAMENTO *********************************************************************************
        private class EventoPontoCacheAssistant : IXmlCacheAssistant
        {
            #region IXmlCacheAssistant Members

            /// <summary>
            /// Builds an EventoPonto from one stored element. Absent attributes fall back to the
            /// XmlDeserializer getters' defaults, or to Nenhum and false where a default is passed.
            /// </summary>
            public object FromXml(string xml, object userData)
            {
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.LoadXml(xml);
                XmlNode root = xmlDoc.DocumentElement;

                // Construindo objeto
                EventoPonto eventoPonto = new EventoPonto();
                eventoPonto.Id = XmlDeserializer.GetSafeUshortAttribute(root, "id");
                eventoPonto.IdPadrao = XmlDeserializer.GetSafeUshortAttribute(root, "idPadrao");
                eventoPonto.Codigo = XmlDeserializer.GetSafeUshortAttribute(root, "codigo");
                eventoPonto.Descricao = XmlDeserializer.GetSafeAttribute(root, "descricao");

                // Eventos de folha (+)
                ushort id = XmlDeserializer.GetSafeUshortAttribute(root, "idEventoFolha");
                // A nonzero single idEventoFolha attribute wins, and the eventosFolha list is then
                // ignored. ToXml removes that attribute and writes the list, so an element read in
                // the single-attribute form is saved back in list form.
                if (id != 0)
                    eventoPonto.AdicionaIdEventoFolha(id);
                else
                {
                    XmlNode nosEventosFolha = root["eventosFolha"];
                    if (nosEventosFolha != null)
                    {
                        // Every child node is read as an id, whatever its element name.
                        foreach (XmlNode node in nosEventosFolha)
                        {
                            ushort idEventoFolha = XmlDeserializer.GetSafeUshortAttribute(node, "id");
                            eventoPonto.AdicionaIdEventoFolha(idEventoFolha);
                        }
                    }
                }

                eventoPonto.IdSituacaoAfastamento = XmlDeserializer.GetSafeUshortAttribute(root, "idSituacaoAfastamento");
                eventoPonto.TipoInfluenciaBancoHoras = XmlDeserializer.GetSafeEnumAttribute<TipoInfluenciaBancoHoras>(root, "tipoInfluenciaBancoHoras", TipoInfluenciaBancoHoras.Nenhum);
                eventoPonto.Tipo = XmlDeserializer.GetSafeEnumAttribute<TipoEventoPonto>(root, "tipo", TipoEventoPonto.Nenhum);
                eventoPonto.PercentualACJEF = XmlDeserializer.GetSafeDecimalAttribute(root, "percentACJEF");
                eventoPonto.PerdeDSR = Conversao.ParaBool(XmlDeserializer.GetSafeAttribute(root, "perdeDSR", "false"));
                eventoPonto.GeraOcorrencia = Conversao.ParaBool(XmlDeserializer.GetSafeAttribute(root, "geraOcorrencia", "false"));
                eventoPonto.PercentualNormal = XmlDeserializer.GetSafeDecimalAttribute(root, "percentualNormal");
                eventoPonto.PercentualDSR = XmlDeserializer.GetSafeDecimalAttribute(root, "percentualDSR");
                eventoPonto.PercentualCompensado = XmlDeserializer.GetSafeDecimalAttribute(root, "percentualCompensado");
                eventoPonto.PercentualFeriado = XmlDeserializer.GetSafeDecimalAttribute(root, "percentualFeriado");
                eventoPonto.PercentualDiaNulo = XmlDeserializer.GetSafeDecimalAttribute(root, "percentualDiaNulo");

                // EventosFolhaTabela
                XmlNode nosEventosFolhaTabela = root["eventosFolhaTabela"];
                if (nosEventosFolhaTabela != null)
                {
                    foreach (XmlNode no in nosEventosFolhaTabela)
                    {
                        // Each table entry carries its own folha event ids, read with the same
                        // precedence of idEventoFolha over the eventosFolha list as the record
                        // itself.
                        EventoPonto.EventoFolhaTabela eventoFolhaTabela = new EventoPonto.EventoFolhaTabela();
                        eventoFolhaTabela.Id = XmlDeserializer.GetSafeUshortAttribute(no, "id");
                        eventoFolhaTabela.IdTabela = XmlDeserializer.GetSafeUshortAttribute(no, "idTabela");

                        ushort idEventoFolha = XmlDeserializer.GetSafeUshortAttribute(no, "idEventoFolha");
                        if (idEventoFolha != 0)
                            eventoFolhaTabela.AdicionaIdEventoFolha(idEventoFolha);
                        else
                        {
                            XmlNode nosEventosFolha = no["eventosFolha"];
                            if (nosEventosFolha != null)
                            {
                                foreach (XmlNode node in nosEventosFolha)
                                {
                                    ushort idEventoFolhaNo = XmlDeserializer.GetSafeUshortAttribute(node, "id");
                                    eventoFolhaTabela.AdicionaIdEventoFolha(idEventoFolhaNo);
                                }
                            }
                        }
                        eventoPonto.AdicionaEventoFolhaTabela(eventoFolhaTabela);
                    }
                }
                return eventoPonto;
            }

            /// <summary>
            /// Updates the element passed in xml rather than building a new one, so attributes and
            /// children this method does not touch are kept. Zero or Nenhum values remove their
            /// attribute instead of storing it, while perdeDSR and geraOcorrencia are written on
            /// every call.
            /// </summary>
            public string ToXml(string xml, object objectData, object userData)
            {
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.LoadXml(xml);

                EventoPonto eventoPonto = (EventoPonto)objectData;
                XmlNode no = xmlDoc.DocumentElement;
                XmlSerializer.UpdateAttribute(no, "id", eventoPonto.Id.ToString());
                if (eventoPonto.IdPadrao != 0)
                    XmlSerializer.UpdateAttribute(no, "idPadrao", eventoPonto.IdPadrao.ToString());
                else
                    XmlSerializer.RemoveAttribute(no, "idPadrao");
                XmlSerializer.UpdateAttribute(no, "codigo", eventoPonto.Codigo.ToString());
                XmlSerializer.UpdateAttribute(no, "descricao", eventoPonto.Descricao);
                if (eventoPonto.IdSituacaoAfastamento != 0)
                    XmlSerializer.UpdateAttribute(no, "idSituacaoAfastamento", eventoPonto.IdSituacaoAfastamento.ToString());
                else
                    XmlSerializer.RemoveAttribute(no, "idSituacaoAfastamento");
                if (eventoPonto.TipoInfluenciaBancoHoras == TipoInfluenciaBancoHoras.Nenhum)
                    XmlSerializer.RemoveAttribute(no, "tipoInfluenciaBancoHoras");
                else
                    XmlSerializer.UpdateAttribute(no, "tipoInfluenciaBancoHoras", eventoPonto.TipoInfluenciaBancoHoras.ToString());
				if (eventoPonto.Tipo == TipoEventoPonto.Nenhum)
					XmlSerializer.RemoveAttribute(no, "tipo");
				else
					XmlSerializer.UpdateAttribute(no, "tipo", eventoPonto.Tipo);
                if(eventoPonto.PercentualACJEF != 0)
                    XmlSerializer.UpdateAttribute(no, "percentACJEF", eventoPonto.PercentualACJEF);
                else
                    XmlSerializer.RemoveAttribute(no, "percentACJEF");
                XmlSerializer.UpdateAttribute(no, "perdeDSR", eventoPonto.PerdeDSR.ToString());
                XmlSerializer.UpdateAttribute(no, "geraOcorrencia", eventoPonto.GeraOcorrencia.ToString());
                if (eventoPonto.PercentualNormal != 0)
                    XmlSerializer.UpdateAttribute(no, "percentualNormal", eventoPonto.PercentualNormal.ToString());
                else
                    XmlSerializer.RemoveAttribute(no, "percentualNormal");
                if (eventoPonto.PercentualDSR != 0)
                    XmlSerializer.UpdateAttribute(no, "percentualDSR", eventoPonto.PercentualDSR.ToString());
                else
                    XmlSerializer.RemoveAttribute(no, "percentualDSR");
                if (eventoPonto.PercentualCompensado != 0)
                    XmlSerializer.UpdateAttribute(no, "percentualCompensado", eventoPonto.PercentualCompensado.ToString());
                else
                    XmlSerializer.RemoveAttribute(no, "percentualCompensado");
                if (eventoPonto.PercentualFeriado != 0)
                    XmlSerializer.UpdateAttribute(no, "percentualFeriado", eventoPonto.PercentualFeriado);
                else
                    XmlSerializer.RemoveAttribute(no, "percentualFeriado");
                if (eventoPonto.PercentualDiaNulo != 0)
                    XmlSerializer.UpdateAttribute(no, "percentualDiaNulo", eventoPonto.PercentualDiaNulo.ToString());
                else
                    XmlSerializer.RemoveAttribute(no, "percentualDiaNulo");

                // Eventos Folha
                if(XmlDeserializer.GetSafeUshortAttribute(no, "idEventoFolha") != 0)
                    XmlSerializer.RemoveAttribute(no, "idEventoFolha");

                // A null array removes the whole eventosFolha element. A non-null array, even an
                // empty one, makes the element be cleared with RemoveAll and rewritten, so ids
                // from an earlier save do not remain.
                ushort[] idsEventos = eventoPonto.BuscaIdsEventosFolha();
                if(idsEventos != null)
                {
                    XmlNode nosEventosFolha = XmlSerializer.UpdateChildElement(no, "eventosFolha");
                    nosEventosFolha.RemoveAll();
                    foreach(ushort idEventoFolha in idsEventos)
                    {
                        XmlNode noEventoFolha = XmlSerializer.CreateChildElement(nosEventosFolha, "eventoFolha");
                        XmlSerializer.UpdateAttribute(noEventoFolha, "id", idEventoFolha.ToString());
                    }
                }
                else
                    XmlSerializer.RemoveElement(no, "eventosFolha");

                // EventosFolhaTabela
                EventoPonto.EventoFolhaTabela[] eventos = eventoPonto.GetEventosFolhaTabela();
                // An empty table array removes eventosFolhaTabela; otherwise every entry is
                // cleared and rewritten in array order.
                if (eventos.Length == 0)
                    XmlSerializer.RemoveElement(no, "eventosFolhaTabela");
                else
                {
                    XmlNode nosEventosFolhaTabela = XmlSerializer.UpdateChildElement(no, "eventosFolhaTabela");
                    nosEventosFolhaTabela.RemoveAll();
                    foreach (EventoPonto.EventoFolhaTabela eventoFolhaTabela in eventos)
                    {
                        XmlNode noEventoFolhaTabela = XmlSerializer.CreateChildElement(nosEventosFolhaTabela, "eventoFolhaTabela");
                        XmlSerializer.UpdateAttribute(noEventoFolhaTabela, "id", eventoFolhaTabela.Id);
                        XmlSerializer.UpdateAttribute(noEventoFolhaTabela, "idTabela", eventoFolhaTabela.IdTabela);

                        // Unlike the record level, each table entry always gets an eventosFolha
                        // child, left empty when BuscaIdsEventosFolha returns null.
                        XmlNode nosEventosFolhaNo = XmlSerializer.UpdateChildElement(noEventoFolhaTabela, "eventosFolha");
                        nosEventosFolhaNo.RemoveAll();
                        ushort[] idsEventosNo = eventoFolhaTabela.BuscaIdsEventosFolha();
                        if (idsEventosNo != null)
                        {
                            foreach (ushort idEventoNo in idsEventosNo)
                            {
                                XmlNode noEventoFolha = XmlSerializer.CreateChildElement(nosEventosFolhaNo, "eventoFolha");
                                XmlSerializer.UpdateAttribute(noEventoFolha, "id", idEventoNo.ToString());
                            }
                        }
                    }
                }
                return xmlDoc.OuterXml;
            }

            /// <summary>
            /// Returns true only for Id 0, the value Restaura sets on records it adds to the
            /// company file.
            /// </summary>
            public bool EhInclusao(object id, object userData)
            {
                return (ushort)id == 0;
            }

            /// <summary>
            /// Casts userData to EventoPonto, so it expects the object being saved, and writes the
            /// new number into its Id.
            /// </summary>
            public void SetId(long newId, ref object userData)
            {
                ((EventoPonto)userData).Id = (ushort)newId;
            }
            #endregion
        }
		// *********************************************************************************************

        // Caminho do xml de eventos ponto da empresa
        private string LocalArquivo(AbreEmpresaResult empresa)
        {
			// Uses the same file name as LocalArquivoSistema. Only the directory differs: the
			// company's Ponto data directory here and the module directory there.
			return string.Format("{0}evPonto.xml", RadarInstalacao.GetDiretorioDados(Modulo.Ponto, empresa.Empresa));
        }

		// Caminho do xml de eventos ponto do sistema
		private string LocalArquivoSistema(AbreEmpresaResult empresa)
		{
			return string.Format("{0}evPonto.xml", RadarInstalacao.GetDiretorioModulo(Modulo.Ponto));
		}

		// Restaura
		public void Restaura(AbreEmpresaResult empresa)
		{
			// BuscaTodos is used instead of Busca so links are found for company records of any
			// Id. For example, a module event with Id 5 and a company event with Id 12 and
			// IdPadrao 5 give a copy saved as Id 12, IdPadrao 5. With no such company event, the
			// copy is saved with Id 0 as a new record.
			EventoPonto[] eventosSistema = BuscaSistema(empresa);
			EventoPonto[] eventosPonto = BuscaTodos(empresa);

			foreach(EventoPonto e in eventosSistema)
			{
				bool jaExiste = false;
				foreach(EventoPonto ponto in eventosPonto)
				{
					if(ponto.IdPadrao == e.Id)
					{
						EventoPonto salvar = new EventoPonto(e);
						salvar.Id = ponto.Id;
						salvar.IdPadrao = e.Id;
						cache[LocalArquivo(empresa)].Save(salvar.Id, salvar);
						jaExiste = true;
						// The break stops at the first company record with this IdPadrao; later
						// ones with the same link are not updated.
						break;
					}
				}
				if(!jaExiste)
				{
					EventoPonto salvar = new EventoPonto(e);
					salvar.Id = 0;
					salvar.IdPadrao = e.Id;
					cache[LocalArquivo(empresa)].Save(salvar.Id, salvar);
				}
			}
		}
		// Grava evento em sistema
		public void GravaSistema(AbreEmpresaResult empresa, ref EventoPonto eventoPonto)
		{
			// Looks the code up among module-level records only. If a different record with that
			// code is found, the passed object takes its Id and nothing is saved; otherwise the
			// object is saved under its own Id.
			EventoPonto e = ExisteSistema(empresa, eventoPonto.Codigo);
			if((e != null) && (e != eventoPonto))
			{
				eventoPonto.Id = e.Id;
			}
			else
				cacheSistema[this.LocalArquivoSistema(empresa)].Save(eventoPonto.Id, eventoPonto);
		}

		// leitura de evento em sitema
		private EventoPonto LeSistema(AbreEmpresaResult empresa, ushort id)
		{
			return cacheSistema[this.LocalArquivoSistema(empresa)].Read(id) as EventoPonto;
		}

		// verifica existencia de evento de sistema
		private EventoPonto ExisteSistema(AbreEmpresaResult empresa, ushort codigo)
		{
			// Linear scan that returns the first module-level record with the code, or null.
			EventoPonto[] eventosPonto = this.BuscaSistema(empresa);
			foreach (EventoPonto p in eventosPonto)
			{
				if (p.Codigo == codigo)
					return p;
			}
			return null;
		}

		// busca evento de sistema
		private EventoPonto[] BuscaSistema(AbreEmpresaResult empresa)
		{
			// A null from GetAll becomes an empty array, so callers can loop without a null check.
			EventoPonto[] eventosPonto = cacheSistema[this.LocalArquivoSistema(empresa)].GetAll(typeof(EventoPonto)) as EventoPonto[];
			if (eventosPonto == null)
				return new EventoPonto[0];
			else
				return eventosPonto;
		}

		// Grava os dados do evento ponto passado
		public void Grava(AbreEmpresaResult empresa, ref EventoPonto eventoPonto)
		{
			// Verificando se existe outro evento com mesmo codigo
			EventoPonto eventoJaExiste = Existe(empresa, eventoPonto.Codigo);
			// A record with the same code passes only if it has the same Id, which lets an
			// existing record be saved again. The search goes through Existe and so covers only
			// Busca's filtered Ids.
			if((eventoJaExiste != null) && (eventoJaExiste.Id != eventoPonto.Id))
				throw new WKConsistenciaException("Já existe um evento ponto cadastrado com este código");
			cache[LocalArquivo(empresa)].Save(eventoPonto.Id, eventoPonto);
		}
        
		// leitura do evento ponto passado
		public EventoPonto Le(AbreEmpresaResult empresa, ushort id)
		{
            return cache[LocalArquivo(empresa)].Read(id) as EventoPonto;
		}
		
		// busca ate o ID 27, os IDs 39 e 40 e a partir do 52
		public EventoPonto[] Busca(AbreEmpresaResult empresa)
		{
			// Keeps records with Id up to 27, equal to 39 or 40, or from 52 upward. For example,
			// Ids 27, 39 and 52 are kept, and 28, 41 and 51 are dropped. The filter is on Id, not
			// Codigo.
			EventoPonto[]	eventosPonto		= cache[LocalArquivo(empresa)].GetAll(typeof(EventoPonto)) as EventoPonto[];
			ArrayList	eventosFiltrados	= new ArrayList();	
			if (eventosPonto == null)
				return new EventoPonto[0];
			else
			{
				foreach (EventoPonto ev in eventosPonto)
				{
					if(ev.Id <= 27 || ev.Id >= 52 || ev.Id == 39 || ev.Id == 40  )
						eventosFiltrados.Add(ev);
				}
				return (EventoPonto[])eventosFiltrados.ToArray(typeof(EventoPonto));
			}
		}

		// Busca TODOS os eventos ponto de empresa
		public EventoPonto[] BuscaTodos(AbreEmpresaResult empresa)
		{
			EventoPonto[] eventosPonto = cache[LocalArquivo(empresa)].GetAll(typeof(EventoPonto)) as EventoPonto[];
			if (eventosPonto == null)
				return new EventoPonto[0];
			else
				return eventosPonto;
		}

		// Verifica se eventoPonto com codigo passado existe
		public EventoPonto Existe(AbreEmpresaResult empresa, ushort codigo)
		{
			// Uses the filtered Busca, so a code held only by a record outside that Id filter
			// returns null here and does not block Grava.
			EventoPonto[] eventosPonto = Busca(empresa);
			foreach (EventoPonto p in eventosPonto)
			{
				if (p.Codigo == codigo)
					return p;
			}
			return null;
		}
	}

	/// <summary>
	/// Textbox de evento ponto com suporte a F4
	/// </summary>
	public class EventoPontoTextBox : RadarF4TextBox
	{
		/// <summary>
		/// Created in Init with the Empresa known at construction; OnInicializa later sets its
		/// Empresa to the text box's current one.
		/// </summary>
		private EventoPontoBiz eventoPontoBiz;

		public EventoPontoTextBox() : base()
		{
			Init();
		}
		public EventoPontoTextBox(AbreEmpresaResult empresa) : base(empresa)
		{
			Init();
		}

		private void Init()
		{
			// In design mode no Biz is created and no handlers are attached, so eventoPontoBiz
			// stays null there.
			if(!base.DesignMode)
			{
				eventoPontoBiz = new EventoPontoBiz(Empresa);

				base.ValidaTexto += new ValidaTextoEventHandler(OnValidaTexto);
				base.F4 += new F4EventHandler(OnF4);
				base.LeRegistro += new LeRegistroEventHandler(OnLeRegistro);
				base.Inicializa += new EventHandler(OnInicializa);
			
				base.FormatoTexto = "Codigo";
				base.FormatoDescricao = "Descricao";
				base.PropriedadeId = "Id";
			}
		}

		private void OnInicializa(object sender, EventArgs e)
		{
			eventoPontoBiz.Empresa = this.Empresa;
		}

		private void OnF4(object sender, F4EventArgs e)
		{
			// The F4 grid lists the Id-filtered Busca result, the same set Existe searches when
			// OnValidaTexto checks a typed code.
			e.DataSource = eventoPontoBiz.Busca();
			e.NomeConsulta = "Consulta Eventos Ponto";
			e.Columns.AddRange(new WKGridColumn[]{
												 new WKGridColumn("Código", 40, Syncfusion.Windows.Forms.Grid.GridHorizontalAlignment.Right, "Codigo"),
												 new WKGridColumn("Descrição", 200, "Descricao")});
		}

		private void OnValidaTexto(object sender, ValidaTextoEventArgs e)
		{
			F4TextBox txt = sender as F4TextBox;
			// Blank or whitespace-only text returns without setting Handled or Valido.
			if (txt.Text.Trim().Length > 0)
			{
				try
				{
					// ushort.Parse throws FormatException for non-numeric text and OverflowException
					// for a value above 65535, both caught below.
					EventoPonto evento = eventoPontoBiz.Existe(ushort.Parse(txt.Text));
					// The typed number is matched against Codigo, and the record found becomes
					// Registro. A well-formed number with no match gets the message Evento
					// inválido.
					e.Handled = true;
					e.Valido = evento != null;
					e.Registro = evento;
					if (!e.Valido)
						e.ErrorMessage = "Evento inválido!";
				}
				catch(Exception ex) when (ex is FormatException || ex is OverflowException)
				{
					e.Handled = true;
					e.Valido = false;
					e.ErrorMessage = "O código do evento informado é inválido";
				}
			}
		}

		private void OnLeRegistro(object sender, LeRegistroEventArgs e)
		{
			// Loads by Id, while OnValidaTexto matches by Codigo. Convert.ToUInt16 throws
			// OverflowException for an Id outside 0 to 65535.
			ushort id = Convert.ToUInt16(e.Id);
            e.Registro = eventoPontoBiz.Le(id);
		}


		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ushort IdEvento
		{
			// Converts IdRegistroSelecionado through Conversao.ParaType before the cast to ushort.
			get { return (ushort)Conversao.ParaType(this.IdRegistroSelecionado, typeof(ushort)); }
			set { this.IdRegistroSelecionado = value; }
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public EventoPonto EventoSelecionado
		{
			get { return this.RegistroSelecionado as EventoPonto; }
			set 
			{
				// Only the Id is set, and a null value selects Id 0. The getter reads
				// RegistroSelecionado and gives null when it is not an EventoPonto.
				if (value != null)
					this.IdRegistroSelecionado = value.Id;
				else
					this.IdRegistroSelecionado = 0;
			}
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public EventoPontoBiz EventoPontoBiz
		{ 
			get{ return eventoPontoBiz; }
		}
	}

	// PROGRAMA:
	// Name: Converte Radar Ponto
	public class EntryPoint
	{
		/// <summary>
		/// Windows Forms needs a single-threaded apartment on the UI thread.
		/// </summary>
		[STAThread] 
		public static void Main()
		{
			RadarWinApp pnConvApp = new RadarWinApp();
			pnConvApp.Titulo = "Converte Radar Ponto";
			pnConvApp.Nome = "Converte Radar Ponto";
			// Set before Run creates MainForm.
			RadarInstance.Modulo = Modulo.Ponto;

			pnConvApp.Run(typeof(MainForm));
		}

	}
}
