using System;
using System.Collections.Generic;

namespace VoiceMusic
{
#if LOCALNLG_OWN_RESPONSE_IDS
    // Left out of the build: ResponseIdEnum stands in Enums.cs (the fuller list, the one
    // BixbyClient hands to RequestNlg); its None is this copy's Unknown.
    /// <summary>
    /// Ids of the spoken replies. Unknown and OK are never spoken: RequestNlg returns early for
    /// both, so they need no entry in the phrase table.
    /// </summary>
    enum ResponseIdEnum
    {
        Unknown = 0,
        OK,
        CannotPlay,
        OutofDomain,
        AdultSongNeedAuth,
        PlayMusicAmbAfterLogin,
        CannotFindMusic,
        NeedInstallCP,
        EnjoyAmbAfterLoginSpotify,
        ProposeLoginBecause1MinContent,
    }
#endif

    /// <summary>
    /// Local store of short spoken replies, keyed first by response id and then by language code,
    /// with several wordings per language so repeated errors don't always sound the same.
    /// </summary>
    class LocalNlg
    {
        /// <summary>
        /// Filled once in the static constructor and only read afterwards, so lookups need no
        /// locking. A missing id or language is not an error here: GetNlgText catches the lookup
        /// failure and falls back to a debug string.
        /// </summary>
        private static Dictionary<ResponseIdEnum, Dictionary<string, string[]>> m_nlgDb;
        /// <summary>
        /// Shared by every call. System.Random is not thread-safe, so concurrent RequestNlg calls
        /// from different threads could corrupt its state.
        /// </summary>
        private static Random m_rnd;

        /// <summary>
        /// Each block below creates a fresh inner dictionary, registers it under its id, then adds
        /// languages to it. Adding the same language twice for one id, or the same id twice, throws
        /// from the static constructor and makes the whole class unusable.
        /// </summary>
        static LocalNlg()
        {
            m_rnd = new Random();
            m_nlgDb = new Dictionary<ResponseIdEnum, Dictionary<string, string[]>>();
            // The inner dictionary is added to m_nlgDb before it is filled. This works because the
            // outer dictionary holds a reference, so entries added afterwards are still visible
            // through it.
            var tmpDic = new Dictionary<string, string[]>();
            m_nlgDb.Add(ResponseIdEnum.CannotPlay, tmpDic);
            // Keys use an underscore, as in "en_US", and must match exactly what
            // VoiceClientApi.GetBixbyLanguage returns. A hyphen or different casing would miss the
            // lookup and trigger the fallback.
            tmpDic.Add("en_US", new string[]
            {
                "Oh, I can't play any songs right now.",
                "I can't play any music right now.",
                "Actually, the songs can't be played right now."
            });
            tmpDic.Add("ko_KR", new string[]
            {
                "아쉽지만 지금은 재생할 수 없네요.",
                "음, 지금은 곡을 재생할 수 없네요.",
                "지금은 노래가 재생되지 않네요."
            });
            tmpDic.Add("de_DE", new string[]
            {
                "Ich kann im Moment keine Musik spielen.",
                "Im Moment kann ich keine Musik spielen.",
                "Musik kann gerade nicht gespielt werden."
            });
            // Array lengths differ per language; the random pick below adapts to any length of one
            // or more.
            tmpDic.Add("it_IT", new string[]
            {
                "Al momento non è possibile ascoltare questa canzone.",
                "Questa canzone non può essere ascoltata in questo momento.",
                "Non puoi ascoltare questa canzone per adesso.",
                "In questo momento questa canzone non può essere riprodotta.",
            });
            tmpDic.Add("pt_BR", new string[]
            {
                "Desculpe, não consigo reproduzir nenhuma música no momento.",
                "Ops, as músicas não podem ser reproduzidas agora.",
                "Hum, não é possível tocar nenhuma música no momento.",
                "Desculpe, agora não é possível reproduzir nenhuma música."
            });
            tmpDic.Add("es_ES", new string[]
            {
                "Lo siento, no puedo reproducir ninguna canción ahora.",
                "Vaya, no puedo poner música en este momento.",
                "Oh, no puedo reproducir música ahora."
            });
            tmpDic.Add("fr_FR", new string[]
            {
                "Il semble qu'une erreur m'empêche de jouer cette chanson pour le moment.",
                "Malheureusement on ne peut pas passer cette chanson actuellement, il y a un problème."
            });

            tmpDic = new Dictionary<string, string[]>();
            m_nlgDb.Add(ResponseIdEnum.OutofDomain, tmpDic);
            tmpDic.Add("en_US", new string[]
            {
                "That function isn't supported.",
                "Actually, that's something I can't do.",
                "Oh, that can't be done."
            });
            tmpDic.Add("ko_KR", new string[]
            {
                "지원하지 않는 기능이네요.",
                "그 기능은 지원되지 않네요.",
                "아쉽게도 지원되지 않는 기능이네요."
            });
            tmpDic.Add("de_DE", new string[]
            {
                "Das kann ich nicht machen.",
                "Das kann nicht ausgeführt werden.",
                "Das kann ich nicht ausführen."
            });
            tmpDic.Add("it_IT", new string[]
            {
                "Purtroppo non posso farlo.",
                "Temo di non poterlo fare.",
                "Non credo di poterlo fare.",
                "Credo di non poterlo fare.",
            });
            tmpDic.Add("pt_BR", new string[]
            {
                "Ops, a função não está disponível.",
                "Desculpe, não consigo fazer isso.",
                "Hum, essa funcionalidade está indisponível."
            });
            tmpDic.Add("es_ES", new string[]
            {
                "Vaya, no puedo hacer eso.",
                "Uy, aún no soy capaz de hacer eso.",
                "Creo que no puedo hacer eso."
            });
            tmpDic.Add("fr_FR", new string[]
            {
                "Zut, je ne suis pas encore capable de faire cela.",
                "À mon grand désarroi, ça ne m'est pas possible pour l'instant.",
                "Aïe... j'aimerais bien, mais je ne peux pas faire ça malheureusement.",
            });

            tmpDic = new Dictionary<string, string[]>();
            m_nlgDb.Add(ResponseIdEnum.AdultSongNeedAuth, tmpDic);
            tmpDic.Add("en_US", new string[]
            {
                "Age verification is required for this song.\nIt can be done on your mobile app.",
                "You can listen to this song after verifying your age on the mobile app.",
                "Verify your age on the mobile app first to listen to this song.",
                "The song will be available after verifying your age on the mobile app.",
                "This song requires age verification. You can do so on your mobile app."
            });
            tmpDic.Add("ko_KR", new string[]
            {
                "성인 인증이 필요해요. 모바일 앱에서 성인 인증 후 이용해주세요.",
                "성인 인증이 필요하네요. 모바일 앱에서 성인 인증을 하고 이용해보세요.",
                "성인 인증이 필요한 콘텐츠예요. 먼저 모바일 앱에서 성인 인증을 해주세요.",
                "이 콘텐츠는 성인 인증이 필요해요. 모바일 앱에서 성인 인증을 하고 이용해주세요."
            });
            tmpDic.Add("de_DE", new string[]
            {
                "Dieses Lied kannst du erst hören, wenn du dein Alter in der Mobil App bestätigt hast. Danach kannst du \"Einloggen\" sagen.",
                "Du musst dein Alter erst in der Mobil App bestätigen. Sag danach \"Einloggen.\"",
                "Um dieses Lied zu hören, öffne die App auf deinem Handy, um dein Alter zu bestätigen. Danach kannst du \"Einloggen\" sagen, um weiter Musik zu hören.",
                "Eine Altersüberprüfung wird für dieses Lied benötigt. Bestätige dein Alter in der Mobil App und danach sag \"Einloggen\", um es zu hören.",
            });
            tmpDic.Add("it_IT", new string[]
            {
                "È richiesta la certificazione di maggiore età. Certifica la tua maggiore età nell'app del tuo cellulare.",
                "Certificazione di maggiore età richiesta. Certifica la tua maggiore età nell'app del tuo cellulare.",
                "Per usare questa funzione è richiesta la certificazione di maggiore età. Certifica la tua età nell'app sul tuo cellulare.",
                "Certifica la tua maggiore età nell'app del tuo cellulare per continuare."
            });
            tmpDic.Add("pt_BR", new string[]
            {
                "Esta música requer verificação de idade. Você pode fazer isso no aplicativo em seu celular.",
                "A verificação de idade é necessária para ouvir esta música. Faça isso no aplicativo em seu celular.",
                "Para ouvir esta música, é preciso confirmar sua idade no aplicativo em seu celular.",
                "Você poderá escutar esta música após confirmar sua idade no aplicativo em seu celular."
            });
            tmpDic.Add("es_ES", new string[]
            {
                "Se necesita una verificación de edad para esta canción. Ve a la aplicación móvil para continuar.",
                "Podrás escuchar esta canción después de verificar tu edad en la aplicación móvil.",
                "Verifica tu edad en la aplicación móvil para escuchar esta canción.",
                "Para escuchar esta canción, abre la app de tu móvil y verifica tu edad."
            });
            tmpDic.Add("fr_FR", new string[]
            {
                "Cette chanson est réservée aux adultes. S'il te plaît, confirme ton âge sur l'application mobile.",
                "Tu dois confirmer que tu es un adulte pour accéder à ce contenu. Pour continuer, déclare-toi en tant que tel dans ton application mobile.",
                "Oups, je dois vérifier ton âge avant de poursuivre. Nous pouvons procéder a ce contrôle sur ton mobile."
            });

            tmpDic = new Dictionary<string, string[]>();
            m_nlgDb.Add(ResponseIdEnum.PlayMusicAmbAfterLogin, tmpDic);
            tmpDic.Add("en_US", new string[]
            {
                "Alright, log in first and enjoy music in Ambient mode.",
                "Log in first to listen to music in Ambient mode.",
                "Enjoy music in Ambient mode by logging in first."
            });
            tmpDic.Add("ko_KR", new string[]
            {
                "로그인 후에 매직스크린에서 음악을 감상해보세요.",
                "로그인 후에 매직스크린에서도 음악을 즐겨보세요.",
                "로그인 후에 음악이 듣고 싶을 땐 매직스크린을 이용해보세요."
            });
            tmpDic.Add("de_DE", new string[]
            {
                "OK, logg dich erst ein, um die Musik im Ambient Modus genießen zu können.",
                "Logg dich erst ein, um Musik im Ambient Modus hören zu können.",
                "Sobald du dich einloggst, kannst du die Musik im Ambient Modus genießen."
            });
            tmpDic.Add("it_IT", new string[]
            {
                "Per ascoltare la musica in Ambient Mode, effettua prima l'accesso e poi torna su questa modalità.",
                "Per poter ascoltare la musica in Ambient Mode, esegui prima l'accesso e poi torna su questa modalità.",
                "Per ascoltare la musica in Ambient Mode, accedi e poi torna su questa modalità.",
                "In modo da ascoltare la musica in Ambient Mode, dovresti prima accedere e poi tornare su questa modalità."
            });
            tmpDic.Add("pt_BR", new string[]
            {
                "Você precisa fazer login no aplicativo para ouvir músicas em modo ambiente.",
                "Para ouvir músicas em modo ambiente, faça login no aplicativo.",
                "Hum, não é possível ouvir músicas em modo ambiente sem antes fazer login."
            });
            tmpDic.Add("es_ES", new string[]
            {
                "Para escuchar música en Ambient mode, inicia sesión primero.",
                "Inicia sesión para escuchar música en Ambient Mode.",
                "Una vez hayas iniciado sesión, podrás disfrutar de tu música en Ambient mode."
            });
            tmpDic.Add("fr_FR", new string[]
            {
                "Connectons-nous d'abord afin de pouvoir profiter de la musique en mode Ambiant.",
                "Écouter de la musique en mode Ambiant sera possible après identification.",
                "Essayons la musique dans le mode Ambiant, mais avant nous devons accéder à ton compte."
            });

            tmpDic = new Dictionary<string, string[]>();
            m_nlgDb.Add(ResponseIdEnum.CannotFindMusic, tmpDic);
            tmpDic.Add("en_US", new string[]
            {
                "I couldn't find that song. Can you repeat that with the artist, title, or genre?",
                "I can't find that song. Could you say that again with a name of artist, song title, or genre?",
                "Could you try again with the artist, title, or genre you'd like to listen to?",
            });
            tmpDic.Add("ko_KR", new string[]
            {
                "일치하는 곡이 없네요. 가수나 곡 이름 혹은 장르를 포함해서 다시 한번 말해주세요.",
                "그 음악은 없네요. 곡 이름이나 가수 혹은 장르를 포함해 다시 말해보세요.",
                "찾을 수 없는 곡이네요. 가수 이름, 곡명, 장르 등 음악 정보를 포함해 다시 말해주세요."
            });
            tmpDic.Add("de_DE", new string[]
            {
                "Ich kann das Lied nicht finden. Kannst du den Künstler, den Titel oder das Genre wiederholen?",
                "Ich konnte das Lied nicht finden. Kannst du einen Titel, Künstler oder ein Genre nennen?",
                "Versuche es bitte noch einmal mit einem Titel, Künstler oder Genre."
            });
            tmpDic.Add("it_IT", new string[]
            {
                "La ricerca non ha prodotto risultati. Puoi dirmi quale altro artista, canzone o genere ti piacerebbe ascoltare?",
                "Sembra non essere disponibile. Quale altro artista, canzone o genere ti piacerebbe ascoltare?",
                "Pare che non sia presente. Cos'altro ti piacerebbe ascoltare?",
                "Purtroppo non sembra essere presente. Cos'altro vorresti ascoltare?",
            });
            // With a single wording the random pick always returns index 0.
            tmpDic.Add("pt_BR", new string[]
            {
                "Hum, não foi possível encontrar esta música. Por favor, diga novamente o artista, música ou gênero que quer ouvir."
            });
            tmpDic.Add("es_ES", new string[]
            {
                "No he obtenido resultados para esa canción. ¿Puedes buscarla de nuevo?",
                "No pude encontrar nada. Prueba repitiendo la búsqueda de nuevo.",
                "¿Puedes decirme qué buscabas de nuevo?"
            });
            tmpDic.Add("fr_FR", new string[]
            {
                "Je ne trouve rien qui corresponde, est-ce que tu pourrais me donner plus d'informations ? Le nom de l'artiste, le titre ou le genre musical ?",
                "Pardon, mais cette recherche ne donne pas de résultat. Pourrais-tu m'en dire plus ? L'artiste, le genre et le titre peuvent m'aider à trouver.",
                "C'est fâcheux, aucune chanson ne semble convenir. On peut continuer à chercher mais dis-m'en plus, notamment le genre musical, le titre ou l'interprète."
            });

            tmpDic = new Dictionary<string, string[]>();
            m_nlgDb.Add(ResponseIdEnum.NeedInstallCP, tmpDic);
            tmpDic.Add("en_US", new string[]
            {
                "Oh, you'll need to install it first.",
                "Actually, that hasn't been installed yet.",
                "You'll have to install it to continue."
            });
            tmpDic.Add("ko_KR", new string[]
            {
                "먼저 앱을 설치해주세요.",
                "설치가 필요한 앱이네요.",
                "먼저 앱 설치를 부탁해요.",
                "앱 설치 후 다시 시도해주세요."
            });
            tmpDic.Add("de_DE", new string[]
            {
                "Du musst die App erst installieren.",
                "Die App ist noch nicht installiert.",
                "Du musst die App installieren, um fortzufahren."
            });
            tmpDic.Add("it_IT", new string[]
            {
                "Devi prima installare l'applicazione.",
                "Bisogna prima installare l'applicazione.",
                "L'applicazione andrebbe innanzitutto installata.",
                "Installa prima l'applicazione e riprova.",
            });
            tmpDic.Add("pt_BR", new string[]
            {
                "Você precisa instalar o aplicativo para continuar.",
                "Por favor, instale o aplicativo primeiro.",
                "Hum, não é possível continuar sem antes instalar o aplicativo.",
                "Desculpe, para continuar, instale o aplicativo."

            });
            tmpDic.Add("es_ES", new string[]
            {
                "Hay que instalar la app primero.",
                "La app no ha sido instalada todavía.",
                "Tienes que instalar la app para continuar."
            });
            tmpDic.Add("fr_FR", new string[]
            {
                "Il faut qu'on installe cette app d'abord.",
                "Super ! Mais avant on doit installer l'appli.",
                "Ce sera possible après avoir installé l'application."
            });
            // This id names the service directly in the text instead of using the #{CPName}
            // placeholder, so it always says Spotify whatever the current service is.
            tmpDic = new Dictionary<string, string[]>();
            m_nlgDb.Add(ResponseIdEnum.EnjoyAmbAfterLoginSpotify, tmpDic);
            tmpDic.Add("en_US", new string[]
            {
                "You'll have to register to use Spotify. Say \"Log in to Spotify\" to get started.",
                "You need to register to access Spotify. Say \"Log in to Spotify\" to continue.",
                "Actually, registration is required to use Spotify. Begin by saying \"Log in to Spotify.\""
            });
            tmpDic.Add("ko_KR", new string[]
            {
                "먼저 서비스 가입이 필요해요. Spotify 로그인이라고 말하면 서비스 가입을 시작할 수 있어요.",
                "먼저 서비스 가입이 필요하네요. Spotify 로그인이라고 말해, 가입을 시작해보세요.",
                "먼저 서비스에 가입해주세요. Spotify 로그인이라고 말하면 이어서 시작할 수 있어요."
            });
            tmpDic.Add("de_DE", new string[]
            {
                "Du musst dich erst anmelden, um Spotify zu benutzen. Sag \"Auf Spotify einloggen\", um zu starten.",
                "Du musst dich anmelden, um auf Spotify zugreifen zu können. Sag \"Auf Spotify einloggen\", um fortzufahren.",
                "Melde dich erst bei Spotify an. Starte, indem du \"Bei Spotify einloggen\" sagst."
            });
            tmpDic.Add("it_IT", new string[]
            {
                "Per farlo devi prima registrarti.",
                "Devi prima effettuare la registrazione.",
                "Sembra che sia necessario effettuare la registrazione.",
                "Pare che questo richieda la registrazione."
            });
            tmpDic.Add("pt_BR", new string[]
            {
                "Você precisa acessar uma conta para usar o Spotify. Fale \"Faça login no Spotify\".",
                "Para usar o Spotify, acesse uma conta. Diga \"Faça login no Spotify\" para começarmos.",
                "Para acessar o Spotify, você deve fazer login em uma conta. Para começarmos, diga \"Faça login no Spotify\".",
                "Acesse uma conta para utilizar o Spotify. Para fazer isso, diga \"Faça login no Spotify\"."
            });
            tmpDic.Add("es_ES", new string[]
            {
                "Para usar este servicio, has de iniciar sesión antes.",
                "Necesitas iniciar sesión para acceder a este servicio.",
                "Inicia sesión para escuchar música."
            });
            tmpDic.Add("fr_FR", new string[]
            {
                "Pour ce faire il nous faut accès à un compte. Je t'invite à te connecter.",
                "Tu dois avoir un compte pour cela. Crée un nouveau compte ou bien identifie-toi."
            });
            // Only Korean is registered for this id. Any other language falls through to the
            // fallback string in GetNlgText.
            tmpDic = new Dictionary<string, string[]>();
            m_nlgDb.Add(ResponseIdEnum.ProposeLoginBecause1MinContent, tmpDic);
            // "#{CPName}" is a placeholder replaced in RequestNlg with the name of the current
            // music service. It must keep exactly this spelling, or it will be spoken literally.
            tmpDic.Add("ko_KR", new string[]
            {
                "지금은 1분 미리듣기 중이에요. 전체 음악을 들으려면 #{CPName} 이용권을 구매해주세요.",
                "1분 미리듣기로 재생합니다. 전체 음악은 #{CPName} 이용권 구매 후 감상할 수 있어요.",
                "먼저 1분 미리듣기로 감상해보세요. #{CPName} 이용권을 구매하면 전곡을 들을 수 있어요."
            });
        }
        /// <summary>
        /// Picks one wording at random for the id and language. If the id or language is missing,
        /// KeyNotFoundException is caught and logged, and the result is "&lt;id&gt;
        /// &lt;language&gt;", such as "ProposeLoginBecause1MinContent  en_US", which is then passed
        /// on as the reply text.
        /// </summary>
        private static string GetNlgText(ResponseIdEnum responseId, string bixbyLanguage)
        {
            try
            {
                var strs = m_nlgDb[responseId][bixbyLanguage];
                // Next(n) returns a value from 0 to n-1, so for a three-item array idx is 0, 1 or
                // 2. An empty array would throw here and also end in the fallback.
                int idx = m_rnd.Next(strs.Length);
                return strs[idx];
            }
            catch (Exception ex)
            {
                Tizen.Log.Warn("VOICEMUSIC", $"Failed to get value for responseId:{responseId}  bixbyLanguage:{bixbyLanguage}");
                Tizen.Log.Warn("VOICEMUSIC", $"exception:{ex}");
            }
            return responseId.ToString() + "  " + bixbyLanguage;
        }
        /// <summary>
        /// Entry point for speaking a reply: looks up the text for the current language, fills in
        /// the service name, and hands it to the voice client.
        /// </summary>
        public static void RequestNlg(ResponseIdEnum responseId)
        {
            // These ids mean there is nothing to say, so no text is looked up or spoken.
            if (responseId == ResponseIdEnum.None || responseId == ResponseIdEnum.OK)
            {
                Tizen.Log.Info("VOICEMUSIC", $"This Nlg not need to be shown, ignored");
                return;
            }
            var bixbyLanguage = VoiceClientApi.GetBixbyLanguage();
            var nlgText = GetNlgText(responseId, bixbyLanguage);
            Tizen.Log.Info("VOICEMUSIC", $"responseId:{responseId}  bixbyLanguage:{bixbyLanguage}  nlgText[{nlgText}]");

            // The replacement runs after the lookup and after logging, so the log shows the text
            // with the placeholder still in it. Text without the placeholder is left unchanged.
            var cpName = CpInfoMap.GetByCpId(Settings.CurrentCpId).GetCpName();
            nlgText = nlgText.Replace("#{CPName}", cpName);

            VoiceClientApi.RequestNlg(nlgText);
        }
    }
}
