namespace SOF004.Properties {
    /// <summary>
    ///   Uma classe de recurso fortemente tipada, para pesquisar cadeias de caracteres localizadas etc.
    /// </summary>
    // Esta classe foi gerada automaticamente pela classe StronglyTypedResourceBuilder
    // através de uma ferramenta como ResGen ou Visual Studio.
    // Para adicionar ou remover um associado, edite o arquivo .ResX e execute ResGen novamente
    // com a opção /str, ou recrie o projeto do VS.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        /// <summary>
        ///   Retorna a instância de ResourceManager armazenada em cache usada por essa classe.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("RM.Lib.Interop.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Substitui a propriedade CurrentUICulture do thread atual para todas as
        ///   pesquisas de recursos que usam essa classe de recurso fortemente tipado.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Consulta uma cadeia de caracteres localizada semelhante a O método {0} não foi encontrado na classe.
        /// </summary>
        internal static string SLibOMetodo0NaoFoiEncontradoNaClasse {
            get {
                return ResourceManager.GetString("SLibOMetodo0NaoFoiEncontradoNaClasse", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Consulta uma cadeia de caracteres localizada semelhante a O número de parâmetros informados é diferente do número de parâmetros do método {0}.
        /// </summary>
        internal static string SLibONumeroDeParametrosInformadosEDiferenteDoNumeroDeParametrosDoMetodo0 {
            get {
                return ResourceManager.GetString("SLibONumeroDeParametrosInformadosEDiferenteDoNumeroDeParametrosDoMetodo0", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Consulta uma cadeia de caracteres localizada semelhante a Tipo &apos;{0}&apos; não foi encontrado no assembly..
        /// </summary>
        internal static string SLibOTipo0NaoFoiEncontradoNoAssembly {
            get {
                return ResourceManager.GetString("SLibOTipo0NaoFoiEncontradoNoAssembly", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Consulta uma cadeia de caracteres localizada semelhante a O valor informado do parâmetros &apos;{0}&apos; não é válido.
        /// </summary>
        internal static string SLibOValorInformadoDoParametros0NaoEValido {
            get {
                return ResourceManager.GetString("SLibOValorInformadoDoParametros0NaoEValido", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Consulta uma cadeia de caracteres localizada semelhante a Um ou mais valores de parâmetros informados não são válidos:.
        /// </summary>
        internal static string SLibUmOuMaisValoresDeParametrosInformadosNaoSaoValidos {
            get {
                return ResourceManager.GetString("SLibUmOuMaisValoresDeParametrosInformadosNaoSaoValidos", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Consulta uma cadeia de caracteres localizada semelhante a DLL válida em &apos;{0}&apos; não encontrada:
        ///
        ///{1}.
        /// </summary>
        internal static string SLibValidDllNaoEncontrada {
            get {
                return ResourceManager.GetString("SLibValidDllNaoEncontrada", resourceCulture);
            }
        }
    }
}
