-- Tables of the host database (Shop8, catalogue S8_Real) and of the ETrade database that the add-on
-- reads and writes, in their plainest working form; columns and types from the code. Numbers and
-- flags the host program always fills default to 0.
-- The add-on's own tables and columns (plugin_*, Recibo, dbo.getSomenteInt) come from DAL.Scripts.

CREATE TABLE [dbo].[Parametros_Filial] (
    [Codigo] smallint NOT NULL,
    [Nome] varchar(100) NULL,
    [CNPJ] varchar(100) NULL,
    [Razao_Social] varchar(100) NULL,
    [Endereco] varchar(100) NULL,
    [Bairro] varchar(100) NULL,
    [Fone] varchar(100) NULL,
    [Cidade] varchar(100) NULL,
    [UF] varchar(100) NULL,
    [CEP] varchar(100) NULL,
    [Inscricao_Estadual] varchar(100) NULL,
    [NFe_Parametro] smallint NULL DEFAULT ((0)),
    [Extra11] varchar(100) NULL,
    [Extra12] varchar(100) NULL,
    [Optante_Simples] bit NULL DEFAULT ((0)),
    [CRT] varchar(10) NULL,
    [Ultima_Nota] int NULL DEFAULT ((0)),
    [Ultima_Sequencia] bigint NULL DEFAULT ((0))
)
GO
CREATE TABLE [dbo].[Configuracoes] (
    [Filial] int NULL DEFAULT ((0)),
    [Tela] varchar(100) NULL,
    [Funcao] varchar(100) NULL,
    [Configuracao1] varchar(100) NULL,
    [Configuracao2] varchar(100) NULL
)
GO
CREATE TABLE [dbo].[Usuarios_Ativos] (
    [Funcionario] smallint NULL DEFAULT ((0)),
    [Maquina] varchar(100) NULL,
    [Data] datetime NULL
)
GO
CREATE TABLE [dbo].[XLiberacao] (
    [Ordem] int NULL DEFAULT ((0)),
    [Lib1] varchar(100) NULL,
    [Lib2] varchar(100) NULL,
    [Lib3] varchar(100) NULL,
    [Lib4] varchar(100) NULL,
    [Lib5] varchar(100) NULL,
    [Validade] datetime NULL
)
GO
CREATE TABLE [dbo].[XLicencas] (
    [Tipo] varchar(100) NULL,
    [Serie] varchar(100) NULL,
    [DV] varchar(100) NULL
)
GO
CREATE TABLE [dbo].[Geral] (
    [Ordem] int NULL DEFAULT ((0)),
    [Cod_Liberacao] varchar(100) NULL,
    [Cod_Liberacao_Fiscal] varchar(100) NULL,
    [Nome_Empresa] varchar(100) NULL,
    [Serie1] varchar(100) NULL,
    [Serie2] varchar(100) NULL,
    [Serie3] varchar(100) NULL
)
GO
CREATE TABLE [dbo].[Cli_For] (
    [Codigo] bigint NOT NULL,
    [Tipo] varchar(1) NULL,
    [Fisica_Juridica] varchar(1) NULL,
    [Nome] varchar(100) NULL,
    [Fantasia] varchar(100) NULL,
    [Endereco] varchar(100) NULL,
    [Numero] varchar(100) NULL,
    [Complemento] varchar(100) NULL,
    [Bairro] varchar(100) NULL,
    [Cidade] varchar(100) NULL,
    [Estado] varchar(100) NULL,
    [CEP] varchar(100) NULL,
    [CNPJ] varchar(100) NULL,
    [Inscricao] varchar(100) NULL,
    [Tipo_IE] varchar(100) NULL,
    [Fone_1] varchar(100) NULL,
    [Fone_2] varchar(100) NULL,
    [Fax] varchar(100) NULL,
    [email] varchar(100) NULL,
    [email_Financeiro] varchar(100) NULL,
    [Email_NFe] varchar(100) NULL,
    [Bloqueado] bit NULL DEFAULT ((0)),
    [Inativo] bit NULL DEFAULT ((0)),
    [Data_Cadastro] datetime NULL,
    [Data_Alteracao] datetime NULL,
    [Comissao] decimal(18, 2) NULL DEFAULT ((0)),
    [Tabela_Preco] varchar(100) NULL
)
GO
CREATE TABLE [dbo].[Funcionarios] (
    [Codigo] smallint NOT NULL,
    [Nome] varchar(100) NULL,
    [Apelido] varchar(100) NULL,
    [Senha] varchar(100) NULL,
    [Superusuario] bit NULL DEFAULT ((0)),
    [Liberado] bit NULL DEFAULT ((0)),
    [Inativo] bit NULL DEFAULT ((0)),
    [Vendedor] bit NULL DEFAULT ((0)),
    [Tecnico] bit NULL DEFAULT ((0)),
    [Autoriza_Desconto] bit NULL DEFAULT ((0)),
    [Filial_Todas] bit NULL DEFAULT ((0)),
    [Comissao_Venda] decimal(18, 2) NULL DEFAULT ((0)),
    [Desconto_Maximo] decimal(18, 2) NULL DEFAULT ((0)),
    [Fornecedor] bigint NULL DEFAULT ((0)),
    [Extra2] varchar(100) NULL,
    [Data_Alteracao] datetime NULL
)
GO
CREATE TABLE [dbo].[Funcionarios_Filiais] (
    [Funcionario] smallint NULL DEFAULT ((0)),
    [Filial] smallint NULL DEFAULT ((0)),
    [Nao_Logar] bit NULL DEFAULT ((0))
)
GO
CREATE TABLE [dbo].[Funcionarios_Conf] (
    [Funcionario] smallint NULL DEFAULT ((0)),
    [Configuracao] varchar(100) NULL,
    [Valor] varchar(100) NULL,
    [Valor_Money] decimal(18, 2) NULL DEFAULT ((0)),
    [Valor_Boolean] bit NULL DEFAULT ((0))
)
GO
CREATE TABLE [dbo].[FuncionariosPermissoes] (
    [Funcionario] smallint NULL DEFAULT ((0)),
    [Tela] varchar(100) NULL,
    [Acessar] bit NULL DEFAULT ((0)),
    [Gravar] bit NULL DEFAULT ((0)),
    [Efetivar] bit NULL DEFAULT ((0)),
    [Apagar] bit NULL DEFAULT ((0)),
    [Funcao] varchar(100) NULL,
    [Funcao_Permitir] bit NULL DEFAULT ((0))
)
GO
CREATE TABLE [dbo].[plugin_Produtos_FaixaComissao] (
    [ID] int IDENTITY(1,1) NOT NULL,
    [Produto] varchar(100) NULL,
    [Preco_Minimo] decimal(18, 2) NULL DEFAULT ((0)),
    [Preco_Maximo] decimal(18, 2) NULL DEFAULT ((0)),
    [Comissao] decimal(18, 2) NULL DEFAULT ((0)),
    [DataIN] datetime NOT NULL,
    [DataFN] datetime NOT NULL
)
GO
CREATE TABLE [dbo].[Ordem_Servico] (
    [Sequencia] int NULL DEFAULT ((0)),
    [Filial] smallint NULL DEFAULT ((0)),
    [Data] datetime NULL,
    [Codigo_Produto] varchar(100) NULL,
    [Fechada] bit NULL DEFAULT ((0)),
    [Tipo] varchar(100) NULL,
    [Problema1] varchar(100) NULL,
    [Problema2] varchar(100) NULL,
    [Problema3] varchar(100) NULL,
    [Valor_Total] decimal(18, 2) NULL DEFAULT ((0))
)
GO
CREATE TABLE [dbo].[Cores] (
    [Codigo] smallint NOT NULL,
    [Nome] varchar(100) NULL,
    [Data_Alteracao] datetime NULL
)
GO
CREATE TABLE [dbo].[Tamanhos] (
    [Codigo] smallint NOT NULL,
    [Nome] varchar(100) NULL,
    [Data_Alteracao] datetime NULL
)
GO
CREATE TABLE [dbo].[Classes] (
    [Codigo] smallint NOT NULL,
    [Nome] varchar(100) NULL,
    [Data_Alteracao] datetime NULL
)
GO
CREATE TABLE [dbo].[SubClasses] (
    [Codigo] smallint NOT NULL,
    [Nome] varchar(100) NULL,
    [Data_Alteracao] datetime NULL
)
GO
CREATE TABLE [dbo].[Grupos] (
    [Codigo] smallint NOT NULL,
    [Nome] varchar(100) NULL,
    [Data_Alteracao] datetime NULL
)
GO
CREATE TABLE [dbo].[Familias] (
    [Codigo] smallint NOT NULL,
    [Nome] varchar(100) NULL,
    [Data_Alteracao] datetime NULL
)
GO
CREATE TABLE [dbo].[Produtos] (
    [Codigo] varchar(20) NOT NULL,
    [Codigo_Ordenacao] varchar(100) NULL,
    [Tipo] varchar(1) NULL,
    [Fracionado] bit NULL DEFAULT ((0)),
    [Nome] varchar(100) NULL,
    [Classe] smallint NULL DEFAULT ((0)),
    [SubClasse] smallint NULL DEFAULT ((0)),
    [Grupo] smallint NULL DEFAULT ((0)),
    [Familia] smallint NULL DEFAULT ((0)),
    [Unidade_Venda] varchar(100) NULL,
    [Nome_Nota] varchar(100) NULL,
    [Classe_Imposto] smallint NULL DEFAULT ((0)),
    [Data_Alteracao] datetime NULL,
    [Data_Alteracao_Preco] datetime NULL,
    [Data_Cadastro] datetime NULL,
    [Preco1] decimal(18, 2) NULL DEFAULT ((0)),
    [Preco2] decimal(18, 2) NULL DEFAULT ((0)),
    [Preco3] decimal(18, 2) NULL DEFAULT ((0)),
    [Preco4] decimal(18, 2) NULL DEFAULT ((0)),
    [Preco5] decimal(18, 2) NULL DEFAULT ((0)),
    [Preco6] decimal(18, 2) NULL DEFAULT ((0)),
    [Preco7] decimal(18, 2) NULL DEFAULT ((0)),
    [Preco8] decimal(18, 2) NULL DEFAULT ((0)),
    [Preco9] decimal(18, 2) NULL DEFAULT ((0)),
    [Preco10] decimal(18, 2) NULL DEFAULT ((0)),
    [Preco11] decimal(18, 2) NULL DEFAULT ((0)),
    [Preco12] decimal(18, 2) NULL DEFAULT ((0)),
    [Preco13] decimal(18, 2) NULL DEFAULT ((0)),
    [Preco14] decimal(18, 2) NULL DEFAULT ((0)),
    [Preco15] decimal(18, 2) NULL DEFAULT ((0)),
    [Custo1] decimal(18, 2) NULL DEFAULT ((0)),
    [Custo2] decimal(18, 2) NULL DEFAULT ((0)),
    [Custo3] decimal(18, 2) NULL DEFAULT ((0)),
    [Custo4] decimal(18, 2) NULL DEFAULT ((0)),
    [Custo5] decimal(18, 2) NULL DEFAULT ((0)),
    [Custo6] decimal(18, 2) NULL DEFAULT ((0)),
    [Custo7] decimal(18, 2) NULL DEFAULT ((0)),
    [Custo8] decimal(18, 2) NULL DEFAULT ((0)),
    [Custo9] decimal(18, 2) NULL DEFAULT ((0)),
    [Custo10] decimal(18, 2) NULL DEFAULT ((0)),
    [Codigo_Fornecedor1] varchar(100) NULL,
    [Codigo_Fornecedor2] varchar(100) NULL,
    [Fornecedor1] bigint NULL DEFAULT ((0)),
    [Fornecedor2] bigint NULL DEFAULT ((0)),
    [Fornecedor3] bigint NULL DEFAULT ((0)),
    [Fornecedor4] bigint NULL DEFAULT ((0)),
    [Fornecedor5] bigint NULL DEFAULT ((0)),
    [Inativo] bit NULL DEFAULT ((0)),
    [NFe_NCM] varchar(100) NULL,
    [Obs] varchar(max) NULL,
    [Localizacao] varchar(100) NULL,
    [Medio2] decimal(18, 2) NULL DEFAULT ((0)),
    [CEST] varchar(100) NULL,
    [EAN] varchar(100) NULL,
    [Pesquisa_1] bigint NULL DEFAULT ((0)),
    [classificacao_fiscal] int NULL DEFAULT ((0))
)
GO
CREATE TABLE [dbo].[Produtos_Custo] (
    [Codigo] varchar(100) NULL,
    [Lucro_Perc] decimal(18, 4) NULL DEFAULT ((0))
)
GO
CREATE TABLE [dbo].[Codigos_da_Grade] (
    [Codigo] varchar(100) NULL,
    [Codigo_Original] varchar(100) NULL,
    [Tamanho] smallint NULL DEFAULT ((0)),
    [Cor] smallint NULL DEFAULT ((0)),
    [Codigo_Fornecedor1] varchar(100) NULL,
    [Codigo_Fornecedor2] varchar(100) NULL
)
GO
CREATE TABLE [dbo].[classif_fiscal] (
    [codigo] int NULL DEFAULT ((0)),
    [nome] varchar(100) NULL
)
GO
CREATE TABLE [dbo].[Pesquisa_1] (
    [Codigo] bigint NULL,
    [Nome] varchar(100) NULL
)
GO
CREATE TABLE [dbo].[Estoque_Atual] (
    [Filial] smallint NULL DEFAULT ((0)),
    [Produto] varchar(100) NULL,
    [Tamanho] smallint NULL DEFAULT ((0)),
    [Cor] smallint NULL DEFAULT ((0)),
    [Classe] smallint NULL DEFAULT ((0)),
    [SubClasse] smallint NULL DEFAULT ((0)),
    [Grupo] smallint NULL DEFAULT ((0)),
    [Familia] smallint NULL DEFAULT ((0)),
    [Estoque_Atual] decimal(18, 4) NULL DEFAULT ((0)),
    [Ultima_Data] datetime NULL,
    [Iniciado] bit NULL DEFAULT ((0)),
    [Estoque_Minimo] decimal(18, 4) NULL DEFAULT ((0)),
    [Estoque_Ideal] decimal(18, 4) NULL DEFAULT ((0))
)
GO
CREATE TABLE [dbo].[Mov_Produtos] (
    [Filial] smallint NULL DEFAULT ((0)),
    [Data] datetime NULL,
    [Hora] varchar(20) NULL,
    [Produto] varchar(100) NULL,
    [Serie] varchar(100) NULL,
    [Classe] smallint NULL DEFAULT ((0)),
    [SubClasse] smallint NULL DEFAULT ((0)),
    [Grupo] smallint NULL DEFAULT ((0)),
    [Familia] smallint NULL DEFAULT ((0)),
    [Estoque_Anterior] decimal(18, 4) NULL DEFAULT ((0)),
    [Tipo_Movimento] varchar(3) NULL,
    [Descricao] varchar(100) NULL,
    [Altera_Estoque] bit NULL DEFAULT ((0)),
    [Entrada] decimal(18, 4) NULL DEFAULT ((0)),
    [Valor_Entrada] decimal(18, 2) NULL DEFAULT ((0)),
    [Saida] decimal(18, 4) NULL DEFAULT ((0)),
    [Valor_Saida] decimal(18, 2) NULL DEFAULT ((0)),
    [Estoque_Final] decimal(18, 4) NULL DEFAULT ((0)),
    [Data_Atualizacao] datetime NULL,
    [Hora_Atualizacao] varchar(20) NULL,
    [Cli_For] bigint NULL DEFAULT ((0)),
    [Usuario] smallint NULL DEFAULT ((0)),
    [Sequencia] int NULL DEFAULT ((0)),
    [Nota] int NULL DEFAULT ((0)),
    [Tamanho] smallint NULL DEFAULT ((0)),
    [Cor] smallint NULL DEFAULT ((0)),
    [Custo] decimal(18, 2) NULL DEFAULT ((0)),
    [Comissionado] bigint NULL DEFAULT ((0)),
    [Comissionado_Perc] decimal(18, 2) NULL DEFAULT ((0)),
    [Vendedor1] smallint NULL DEFAULT ((0)),
    [Linha] smallint NULL DEFAULT ((0)),
    [Codigo_Sem_Grade] varchar(100) NULL
)
GO
CREATE TABLE [dbo].[Series] (
    [Filial] smallint NULL DEFAULT ((0)),
    [Produto] varchar(100) NULL,
    [Serie] varchar(100) NULL,
    [Ordem] int NULL DEFAULT ((0)),
    [Descricao] varchar(100) NULL,
    [Cliente] bigint NULL DEFAULT ((0)),
    [Disponivel] bit NULL DEFAULT ((0)),
    [Data] datetime NULL,
    [Sequencia] int NULL DEFAULT ((0))
)
GO
CREATE TABLE [dbo].[Transferencia_Master] (
    [Filial] smallint NULL DEFAULT ((0)),
    [Transferencia] int IDENTITY(1,1) NOT NULL,
    [Tipo_Transferencia] int NULL DEFAULT ((0)),
    [Descricao] varchar(100) NULL,
    [Data_Inicio] datetime NULL,
    [Filial_Destino] smallint NULL DEFAULT ((0)),
    [Situacao] varchar(1) NULL,
    [Transferir_Sem_Estoque] bit NULL DEFAULT ((0)),
    [Mostrar_Preco] bit NULL DEFAULT ((0)),
    [Tabela_Preco] varchar(100) NULL,
    [Data_Transferencia] datetime NULL,
    [Hora_Transferencia] varchar(20) NULL,
    [Usuario_Confirmacao] smallint NULL DEFAULT ((0)),
    [Data_Confirmacao] datetime NULL,
    [Hora_Confirmacao] varchar(20) NULL
)
GO
CREATE TABLE [dbo].[Transferencia] (
    [Ordem] int IDENTITY(1,1) NOT NULL,
    [Filial] smallint NULL DEFAULT ((0)),
    [Transferencia] int NULL DEFAULT ((0)),
    [Produto] varchar(100) NULL,
    [Ordenacao] varchar(100) NULL,
    [Tipo] varchar(100) NULL,
    [Nome] varchar(100) NULL,
    [Fracionado] bit NULL DEFAULT ((0)),
    [Qtde] decimal(18, 4) NULL DEFAULT ((0)),
    [Preco_Unitario] decimal(18, 2) NULL DEFAULT ((0)),
    [Preco_Total] decimal(18, 2) NULL DEFAULT ((0)),
    [Cod_Tamanho] smallint NULL DEFAULT ((0)),
    [Nome_Tamanho] varchar(100) NULL,
    [Cod_Cor] smallint NULL DEFAULT ((0)),
    [Nome_Cor] varchar(100) NULL,
    [Edicao] varchar(100) NULL,
    [Serie] varchar(100) NULL,
    [Lote] varchar(100) NULL,
    [Validade] datetime NULL,
    [Linha] int NULL DEFAULT ((0))
)
GO
CREATE TABLE [dbo].[Transferencia_Series] (
    [Filial] smallint NULL DEFAULT ((0)),
    [Sequencia] int NULL DEFAULT ((0)),
    [Linha] int NULL DEFAULT ((0)),
    [Serie] varchar(100) NULL,
    [Conferido] bit NULL DEFAULT ((0))
)
GO
CREATE TABLE [dbo].[Etiquetas_Imprimir] (
    [Filial] int NULL DEFAULT ((0)),
    [Funcionario] int NULL DEFAULT ((0)),
    [Produto] varchar(100) NULL,
    [Quantidade] decimal(18, 4) NULL DEFAULT ((0)),
    [Fornecedor] int NULL DEFAULT ((0))
)
GO
CREATE TABLE [dbo].[Entradas] (
    [Filial] smallint NULL DEFAULT ((0)),
    [Sequencia] int NULL DEFAULT ((0)),
    [Data] datetime NULL,
    [Cod_Operacao] int NULL DEFAULT ((0)),
    [Tipo_Operacao] varchar(100) NULL,
    [Operador] smallint NULL DEFAULT ((0)),
    [Fornecedor] bigint NULL DEFAULT ((0)),
    [Hora_Gravado] varchar(20) NULL,
    [Plano_Conta] int NULL DEFAULT ((0)),
    [Plano_Conta_Frete] int NULL DEFAULT ((0)),
    [Produtos] decimal(18, 2) NULL DEFAULT ((0)),
    [Total] decimal(18, 2) NULL DEFAULT ((0)),
    [Pedido] varchar(100) NULL,
    [Troca_Da_Saida] decimal(18, 0) NULL DEFAULT ((0)),
    [Observacoes] varchar(max) NULL,
    [Nota_Impressa] int NULL DEFAULT ((0)),
    [Desconto] decimal(18, 2) NULL DEFAULT ((0)),
    [Base_ICMS] decimal(18, 2) NULL DEFAULT ((0)),
    [Valor_ICMS] decimal(18, 2) NULL DEFAULT ((0)),
    [Base_ICMS_Subs] decimal(18, 2) NULL DEFAULT ((0)),
    [Valor_ICMS_Subs] decimal(18, 2) NULL DEFAULT ((0)),
    [Valor_PIS] decimal(18, 2) NULL DEFAULT ((0)),
    [Valor_Cofins] decimal(18, 2) NULL DEFAULT ((0)),
    [Frete_Valor] decimal(18, 2) NULL DEFAULT ((0)),
    [Despesas_Ace_Valor] decimal(18, 2) NULL DEFAULT ((0)),
    [Transportadora] bigint NULL DEFAULT ((0)),
    [Antt] varchar(100) NULL,
    [Num_Volumes] varchar(100) NULL,
    [Transp_Placa] varchar(100) NULL,
    [Transp_Placa_UF] varchar(100) NULL,
    [Transp_Marca] varchar(100) NULL,
    [Transp_Qtde] varchar(100) NULL,
    [Transp_Especie] varchar(100) NULL,
    [Transp_Peso_Liq] varchar(100) NULL,
    [Transp_Peso_Bruto] varchar(100) NULL,
    [Transp_Pago_Por] varchar(100) NULL,
    [Nota_Obs1] varchar(100) NULL,
    [Nota_Obs2] varchar(100) NULL,
    [Nota_Obs3] varchar(100) NULL,
    [Nota_Obs4] varchar(100) NULL,
    [Nota_Obs5] varchar(100) NULL,
    [Nota_Obs6] varchar(100) NULL,
    [Nota_Obs7] varchar(100) NULL,
    [Nota_Obs8] varchar(100) NULL,
    [NFe] varchar(100) NULL,
    [NFe_Digitada] bit NULL DEFAULT ((0)),
    [NSU] varchar(100) NULL,
    [Perc_Retencao_Servicos_IR] decimal(18, 2) NULL DEFAULT ((0)),
    [Data_Recebimento] datetime NULL,
    [Desfeita_Estoque] bit NULL DEFAULT ((0)),
    [Desfeita_Financ] bit NULL DEFAULT ((0))
)
GO
CREATE TABLE [dbo].[Entradas_Produtos] (
    [Filial] smallint NULL DEFAULT ((0)),
    [Sequencia] int NULL DEFAULT ((0)),
    [Linha] smallint NULL DEFAULT ((0)),
    [Codigo] varchar(100) NULL,
    [Tipo_Prod] varchar(100) NULL,
    [Tabela_Preco] varchar(100) NULL,
    [Digitos_Preco] smallint NULL DEFAULT ((0)),
    [Qtde_Caixas] smallint NULL DEFAULT ((0)),
    [Qtde_Por_Caixa] decimal(18, 4) NULL DEFAULT ((0)),
    [Preco_Caixa] decimal(18, 2) NULL DEFAULT ((0)),
    [Qtde] decimal(18, 4) NULL DEFAULT ((0)),
    [Preco_Unit] decimal(18, 2) NULL DEFAULT ((0)),
    [Preco_Total] decimal(18, 2) NULL DEFAULT ((0)),
    [Preco_com_Desc] decimal(18, 2) NULL DEFAULT ((0)),
    [Preco_com_IPI] decimal(18, 2) NULL DEFAULT ((0)),
    [Preco_Final] decimal(18, 2) NULL DEFAULT ((0)),
    [Preco_Tabela] decimal(18, 2) NULL DEFAULT ((0)),
    [Custo_Unitario] decimal(18, 2) NULL DEFAULT ((0)),
    [Custo_Total] decimal(18, 2) NULL DEFAULT ((0)),
    [Codigo_Sem_Grade] varchar(100) NULL,
    [Cor] smallint NULL DEFAULT ((0)),
    [Tamanho] smallint NULL DEFAULT ((0)),
    [Complemento] varchar(100) NULL,
    [Desconto_Valor] decimal(18, 2) NULL DEFAULT ((0)),
    [FCI_Perc] decimal(18, 2) NULL DEFAULT ((0)),
    [Valor_Frete] decimal(18, 2) NULL DEFAULT ((0)),
    [Valor_Despesas_Ace] decimal(18, 2) NULL DEFAULT ((0)),
    [Base_ICMS] decimal(18, 2) NULL DEFAULT ((0)),
    [Perc_ICMS] decimal(18, 2) NULL DEFAULT ((0)),
    [Perc_Red_ICMS] decimal(18, 2) NULL DEFAULT ((0)),
    [Valor_ICMS] decimal(18, 2) NULL DEFAULT ((0)),
    [Base_ICMS_Subs] decimal(18, 2) NULL DEFAULT ((0)),
    [Perc_ICMS_Subs_Soma_Total] decimal(18, 2) NULL DEFAULT ((0)),
    [Valor_ICMS_Subs] decimal(18, 2) NULL DEFAULT ((0)),
    [Base_IPI] decimal(18, 2) NULL DEFAULT ((0)),
    [Perc_IPI] decimal(18, 2) NULL DEFAULT ((0)),
    [Valor_IPI] decimal(18, 2) NULL DEFAULT ((0)),
    [Valor_PIS] decimal(18, 2) NULL DEFAULT ((0)),
    [Valor_Cofins] decimal(18, 2) NULL DEFAULT ((0)),
    [Perc_CSOSN] decimal(18, 2) NULL DEFAULT ((0)),
    [Valor_CSOSN] decimal(18, 2) NULL DEFAULT ((0))
)
GO
CREATE TABLE [dbo].[Saidas] (
    [Filial] smallint NULL DEFAULT ((0)),
    [Sequencia] int NULL DEFAULT ((0)),
    [Data] datetime NULL,
    [Cod_Operacao] smallint NULL DEFAULT ((0)),
    [Tipo_Operacao] varchar(100) NULL,
    [Caixa] smallint NULL DEFAULT ((0)),
    [Operador] smallint NULL DEFAULT ((0)),
    [Vendedor1] smallint NULL DEFAULT ((0)),
    [Vendedor2] smallint NULL DEFAULT ((0)),
    [Conta_Boleto] smallint NULL DEFAULT ((0)),
    [Cliente] bigint NULL DEFAULT ((0)),
    [Comissionado] bigint NULL DEFAULT ((0)),
    [Transportadora] bigint NULL DEFAULT ((0)),
    [Tabela] varchar(20) NULL,
    [Produtos] decimal(18, 2) NULL DEFAULT ((0)),
    [Desconto_Produtos] decimal(18, 2) NULL DEFAULT ((0)),
    [Frete] decimal(18, 2) NULL DEFAULT ((0)),
    [Total] decimal(18, 2) NULL DEFAULT ((0)),
    [Recebe_Dinheiro] decimal(18, 2) NULL DEFAULT ((0)),
    [Recebe_Cheques] decimal(18, 2) NULL DEFAULT ((0)),
    [Recebe_Cheques_Pre] decimal(18, 2) NULL DEFAULT ((0)),
    [Recebe_Parcelamento] decimal(18, 2) NULL DEFAULT ((0)),
    [Recebe_Banco_Valor] decimal(18, 2) NULL DEFAULT ((0)),
    [Recebe_Credito_Cliente] decimal(18, 2) NULL DEFAULT ((0)),
    [Recebe_Cartao_Debito] decimal(18, 2) NULL DEFAULT ((0)),
    [Recebe_Cartao_Credito] decimal(18, 2) NULL DEFAULT ((0)),
    [Recebe_Troco] decimal(18, 2) NULL DEFAULT ((0)),
    [Total_Vista] decimal(18, 2) NULL DEFAULT ((0)),
    [Total_Prazo] decimal(18, 2) NULL DEFAULT ((0)),
    [Custo_Produtos] decimal(18, 2) NULL DEFAULT ((0)),
    [Desconto_Perc] decimal(18, 2) NULL DEFAULT ((0)),
    [Perc_Desconto] decimal(18, 2) NULL DEFAULT ((0)),
    [Peso_Liquido] decimal(18, 2) NULL DEFAULT ((0)),
    [Peso_Bruto] decimal(18, 2) NULL DEFAULT ((0)),
    [Tot_Pecas] decimal(18, 2) NULL DEFAULT ((0)),
    [Base_ICMS] decimal(18, 2) NULL DEFAULT ((0)),
    [Valor_ICMS] decimal(18, 2) NULL DEFAULT ((0)),
    [Base_ICMS_Subs] decimal(18, 2) NULL DEFAULT ((0)),
    [Valor_ICMS_Subs] decimal(18, 2) NULL DEFAULT ((0)),
    [Valor_PIS] decimal(18, 2) NULL DEFAULT ((0)),
    [Valor_Cofins] decimal(18, 2) NULL DEFAULT ((0)),
    [Total_Carga_Tributaria] decimal(18, 2) NULL DEFAULT ((0)),
    [Valor_IPI] decimal(18, 2) NULL DEFAULT ((0)),
    [Despesa_Acessoria] decimal(18, 2) NULL DEFAULT ((0)),
    [Trocas] decimal(18, 2) NULL DEFAULT ((0)),
    [Frete_Tipo] varchar(1) NULL,
    [Hora_Gravado] datetime NULL,
    [Nota_Impressa] int NULL DEFAULT ((0)),
    [Referencia_Interna] varchar(100) NULL,
    [NFe] varchar(100) NULL,
    [NFCe] varchar(100) NULL,
    [NFCe_Numero] int NULL DEFAULT ((0)),
    [NFCe_Data_Nota] datetime NULL,
    [Cod_CRT] varchar(5) NULL,
    [Nota_Obs1] varchar(100) NULL,
    [Nota_Obs2] varchar(100) NULL,
    [Nota_Obs3] varchar(100) NULL,
    [Nota_Obs4] varchar(100) NULL,
    [Nota_Obs5] varchar(100) NULL,
    [Nota_Obs6] varchar(100) NULL,
    [Nota_Obs7] varchar(100) NULL,
    [Nota_Obs8] varchar(100) NULL,
    [ANTT] varchar(100) NULL,
    [Num_Volumes] varchar(100) NULL,
    [Transp_Placa] varchar(100) NULL,
    [Transp_Placa_UF] varchar(100) NULL,
    [Transp_Marca] varchar(100) NULL,
    [Transp_Qtde] varchar(100) NULL,
    [Transp_Especie] varchar(100) NULL,
    [Transp_Peso_Liq] varchar(100) NULL,
    [Transp_Peso_Bruto] varchar(100) NULL,
    [Transp_Pago_Por] varchar(100) NULL,
    [Frete_Soma] bit NULL DEFAULT ((0)),
    [Desfeita_Estoque] bit NULL DEFAULT ((0)),
    [Desfeita_Financ] bit NULL DEFAULT ((0)),
    [Cupom_Fiscal] int NULL DEFAULT ((0)),
    [Data_Efetiva_Financ] datetime NULL
)
GO
CREATE TABLE [dbo].[Saidas_Produtos] (
    [Filial] smallint NULL DEFAULT ((0)),
    [Sequencia] int NULL DEFAULT ((0)),
    [Linha] smallint NULL DEFAULT ((0)),
    [Codigo] varchar(100) NULL,
    [Tabela_Preco] varchar(100) NULL,
    [Codigo_Sem_Grade] varchar(100) NULL,
    [Complemento] varchar(100) NULL,
    [Vendedor] smallint NULL DEFAULT ((0)),
    [Vendedor2] smallint NULL DEFAULT ((0)),
    [Tamanho] smallint NULL DEFAULT ((0)),
    [Cor] smallint NULL DEFAULT ((0)),
    [Classe_Imposto] int NULL DEFAULT ((0)),
    [Qtde] decimal(18, 4) NULL DEFAULT ((0)),
    [Preco_Unit] decimal(18, 2) NULL DEFAULT ((0)),
    [Preco_Tabela] decimal(18, 2) NULL DEFAULT ((0)),
    [Preco_Total] decimal(18, 2) NULL DEFAULT ((0)),
    [Preco_com_Desc] decimal(18, 2) NULL DEFAULT ((0)),
    [Preco_Final] decimal(18, 2) NULL DEFAULT ((0)),
    [Desconto_Perc] decimal(18, 2) NULL DEFAULT ((0)),
    [Desconto_Valor] decimal(18, 2) NULL DEFAULT ((0)),
    [Custo_Unitario] decimal(18, 2) NULL DEFAULT ((0)),
    [Custo_Total] decimal(18, 2) NULL DEFAULT ((0)),
    [Despesa_Acessoria] decimal(18, 2) NULL DEFAULT ((0)),
    [Valor_Carga_Tributaria] decimal(18, 2) NULL DEFAULT ((0)),
    [Valor_Frete] decimal(18, 2) NULL DEFAULT ((0)),
    [Valor_Frete_Pago_Cliente] decimal(18, 2) NULL DEFAULT ((0)),
    [Digitos_Preco] smallint NULL DEFAULT ((0)),
    [Comissionado] bigint NULL DEFAULT ((0)),
    [Base_ICMS] decimal(18, 2) NULL DEFAULT ((0)),
    [Perc_ICMS] decimal(18, 2) NULL DEFAULT ((0)),
    [Perc_Red_ICMS] decimal(18, 2) NULL DEFAULT ((0)),
    [Valor_ICMS] decimal(18, 2) NULL DEFAULT ((0)),
    [Base_ICMS_Subs] decimal(18, 2) NULL DEFAULT ((0)),
    [Perc_ICMS_Subs_Soma_Total] decimal(18, 2) NULL DEFAULT ((0)),
    [Valor_ICMS_Subs] decimal(18, 2) NULL DEFAULT ((0)),
    [Base_IPI] decimal(18, 2) NULL DEFAULT ((0)),
    [Perc_IPI] decimal(18, 2) NULL DEFAULT ((0)),
    [Valor_IPI] decimal(18, 2) NULL DEFAULT ((0)),
    [Valor_PIS] decimal(18, 2) NULL DEFAULT ((0)),
    [Valor_Cofins] decimal(18, 2) NULL DEFAULT ((0)),
    [Perc_CSOSN] decimal(18, 2) NULL DEFAULT ((0)),
    [Valor_CSOSN] decimal(18, 2) NULL DEFAULT ((0)),
    [Preco_Unitario] decimal(18, 2) NULL DEFAULT ((0)),
    [Custo_Unit] decimal(18, 2) NULL DEFAULT ((0)),
    [Tipo_ICMS] varchar(100) NULL
)
GO
CREATE TABLE [dbo].[Saidas_Recebimento] (
    [ID] int IDENTITY(1,1) NOT NULL,
    [Filial] smallint NULL DEFAULT ((0)),
    [Sequencia] int NULL DEFAULT ((0)),
    [Tipo] varchar(100) NULL,
    [Ordem] smallint NULL DEFAULT ((0)),
    [Bom_Para] datetime NULL,
    [Valor] decimal(18, 2) NULL DEFAULT ((0)),
    [Parcelas] smallint NULL DEFAULT ((0)),
    [Banco] smallint NULL DEFAULT ((0)),
    [Cheque] varchar(100) NULL,
    [Nome] varchar(100) NULL,
    [Agencia] varchar(100) NULL,
    [Conta] varchar(100) NULL,
    [Descricao_Geral] varchar(100) NULL,
    [Tipo_Parcela] varchar(100) NULL
)
GO
CREATE TABLE [dbo].[NFe_Saidas] (
    [NFe] varchar(44) NULL,
    [Numero_Nota] int NULL DEFAULT ((0)),
    [Xml_NFe] varchar(max) NULL,
    [Xml_cancNFe] varchar(max) NULL,
    [XML_retCancNFe] varchar(max) NULL,
    [Email_Enviado] bit NULL DEFAULT ((0)),
    [Data_Saida] datetime NULL,
    [Numero_Lote] varchar(100) NULL,
    [Numero_Recibo] varchar(100) NULL,
    [Data_Recebimento] datetime NULL,
    [Hora_Recebimento] varchar(20) NULL,
    [Tipo_Ambiente] varchar(100) NULL,
    [Versao_Aplicativo_RF] varchar(100) NULL,
    [CStatus] varchar(100) NULL,
    [Descricao_Status] varchar(100) NULL,
    [c_UF_Enviada] varchar(100) NULL,
    [Xml_Autorizacao] varchar(max) NULL,
    [Protocolo_Autorizacao] varchar(100) NULL,
    [Nota_Cancelada] bit NULL DEFAULT ((0)),
    [Data_Cancelamento] datetime NULL,
    [Hora_Cancelamento] varchar(20) NULL,
    [Protocolo_Cancelamento] varchar(100) NULL,
    [Digest_Value] varchar(100) NULL
)
GO
CREATE TABLE [dbo].[NFCe_Saidas] (
    [NFCe] varchar(44) NULL,
    [Numero_NFCe] int NULL DEFAULT ((0)),
    [Xml_NFCe] varchar(max) NULL,
    [Xml_cancNFCe] varchar(max) NULL,
    [XML_retCancNFCe] varchar(max) NULL,
    [Email_Enviado] bit NULL DEFAULT ((0)),
    [Data_Saida] datetime NULL,
    [Numero_Lote] varchar(100) NULL,
    [Numero_Recibo] varchar(100) NULL,
    [Data_Recebimento] datetime NULL,
    [Hora_Recebimento] varchar(20) NULL,
    [Tipo_Ambiente] varchar(100) NULL,
    [Versao_Aplicativo_RF] varchar(100) NULL,
    [CStatus] varchar(100) NULL,
    [Descricao_Status] varchar(100) NULL,
    [c_UF_Enviada] varchar(100) NULL,
    [Xml_Autorizacao] varchar(max) NULL,
    [Protocolo_Autorizacao] varchar(100) NULL,
    [Nota_Cancelada] bit NULL DEFAULT ((0)),
    [Data_Cancelamento] datetime NULL,
    [Hora_Cancelamento] varchar(20) NULL,
    [Protocolo_Cancelamento] varchar(100) NULL,
    [Digest_Value] varchar(100) NULL
)
GO
CREATE TABLE [dbo].[NFe_Entradas] (
    [NFe] varchar(44) NULL,
    [Numero_Nota] int NULL DEFAULT ((0)),
    [Xml_NFe] varchar(max) NULL,
    [Xml_cancNFe] varchar(max) NULL,
    [XML_retCancNFe] varchar(max) NULL,
    [Data_Emissao] datetime NULL,
    [Numero_Lote] varchar(100) NULL,
    [Numero_Recibo] varchar(100) NULL,
    [Data_Recebimento] datetime NULL,
    [Hora_Recebimento] varchar(20) NULL,
    [Tipo_Ambiente] varchar(100) NULL,
    [Versao_Aplicativo_RF] varchar(100) NULL,
    [CStatus] varchar(100) NULL,
    [Descricao_Status] varchar(100) NULL,
    [c_UF_Enviada] varchar(100) NULL,
    [Xml_Autorizacao] varchar(max) NULL,
    [Protocolo_Autorizacao] varchar(100) NULL,
    [Nota_Cancelada] bit NULL DEFAULT ((0)),
    [Data_Cancelamento] datetime NULL,
    [Hora_Cancelamento] varchar(20) NULL,
    [Protocolo_Cancelamento] varchar(100) NULL,
    [Digest_Value] varchar(100) NULL
)
GO
CREATE TABLE [dbo].[Contas_Receber] (
    [ID] int IDENTITY(1,1) NOT NULL,
    [Filial] smallint NULL DEFAULT ((0)),
    [Tipo] varchar(100) NULL,
    [Sequencia] bigint NULL DEFAULT ((0)),
    [Cliente] bigint NULL DEFAULT ((0)),
    [Tipo_Parcelamento] varchar(100) NULL,
    [Emissao] datetime NULL,
    [Vencimento] datetime NULL,
    [Valor] decimal(18, 2) NULL DEFAULT ((0)),
    [Nota] int NULL DEFAULT ((0)),
    [Parcela] smallint NULL DEFAULT ((0)),
    [Fatura] varchar(100) NULL,
    [Descricao] varchar(100) NULL,
    [Nosso_Numero] varchar(100) NULL,
    [Valor_Recebido] decimal(18, 2) NULL DEFAULT ((0)),
    [Juros] decimal(18, 2) NULL DEFAULT ((0)),
    [Data_Recebimento] datetime NULL,
    [Link_Tipo] varchar(100) NULL,
    [Efetivado] bit NULL DEFAULT ((0)),
    [Dt_Efetivado] datetime NULL
)
GO
CREATE TABLE [dbo].[Carga_Tributaria] (
    [NCM] varchar(100) NULL,
    [Aliq_Nacional] decimal(18, 2) NULL DEFAULT ((0))
)
GO
CREATE TABLE [dbo].[Operacoes_Saida] (
    [Codigo] smallint NULL,
    [Nome] varchar(100) NULL,
    [Nome_Nota] varchar(100) NULL,
    [Tipo] varchar(100) NULL,
    [Tipo_Estado] varchar(100) NULL
)
GO
CREATE TABLE [dbo].[Operacoes_Entrada] (
    [Codigo] smallint NULL,
    [Nome] varchar(100) NULL,
    [Nome_Nota] varchar(100) NULL,
    [Tipo] varchar(100) NULL,
    [Tipo_Modelo_Nota] varchar(100) NULL
)
GO
CREATE TABLE [dbo].[Classes_Imposto_Operacao] (
    [Classe_Imposto] smallint NULL DEFAULT ((0)),
    [Operacao] int NULL DEFAULT ((0)),
    [CFOP] int NULL DEFAULT ((0)),
    [CST_ICMS] varchar(100) NULL,
    [Tipo_Base_Calculo] varchar(100) NULL,
    [Imp_Fiscal_Tipo] varchar(100) NULL,
    [CST_PIS] varchar(100) NULL,
    [CST_ICMS_Simples] varchar(100) NULL,
    [CST_IPI] varchar(100) NULL,
    [Percentual_ICMS] decimal(18, 2) NULL DEFAULT ((0)),
    [Extra6] decimal(18, 2) NULL DEFAULT ((0)),
    [MVA] decimal(18, 2) NULL DEFAULT ((0)),
    [Base_Perc_Red] decimal(18, 2) NULL DEFAULT ((0)),
    [Base_Perc_Valor] decimal(18, 2) NULL DEFAULT ((0)),
    [Base_Valor] decimal(18, 2) NULL DEFAULT ((0)),
    [Base_Perc_Red_Normal] decimal(18, 2) NULL DEFAULT ((0)),
    [ICMS_Diferido_Perc] decimal(18, 2) NULL DEFAULT ((0)),
    [Imp_Fiscal_ICMS] decimal(18, 2) NULL DEFAULT ((0)),
    [Perc_Pis] decimal(18, 2) NULL DEFAULT ((0)),
    [Perc_Pis_ST] decimal(18, 2) NULL DEFAULT ((0)),
    [Perc_Cofins] decimal(18, 2) NULL DEFAULT ((0)),
    [Perc_Cofins_ST] decimal(18, 2) NULL DEFAULT ((0)),
    [Percentual_IPI] decimal(18, 2) NULL DEFAULT ((0))
)
GO
CREATE TABLE [dbo].[CEST] (
    [CEST] varchar(10) NOT NULL,
    [NCM] varchar(10) NOT NULL,
    [Nome] varchar(max) NOT NULL
)
GO
CREATE TABLE [dbo].[NFe_WebServices] (
    [Ordem] int IDENTITY(1,1) NOT NULL,
    [Estado] varchar(2) NULL,
    [Tipo] varchar(1) NULL,
    [Servico] varchar(100) NULL,
    [Endereco] varchar(300) NULL,
    [Versao] decimal(18, 2) NULL DEFAULT ((0))
)
GO
CREATE TABLE [dbo].[Email_Configuracao] (
    [Configuracao] varchar(100) NULL,
    [Servidor] varchar(100) NULL,
    [Nome] varchar(100) NULL,
    [Email] varchar(100) NULL,
    [Cc] varchar(100) NULL,
    [Bcc] varchar(100) NULL,
    [Usuario] varchar(100) NULL,
    [Senha] varchar(100) NULL,
    [SSL] bit NULL DEFAULT ((0)),
    [Porta] int NULL DEFAULT ((0))
)
GO
CREATE TABLE [dbo].[Cidades] (
    [Cidade] varchar(100) NULL,
    [Estado] varchar(100) NULL,
    [Ordem] int NOT NULL,
    [Cod_UF] int NOT NULL,
    [Cod_Cidade] int NOT NULL
)
GO
CREATE TABLE [dbo].[NFe_Certificados] (
    [Codigo_NFe_Parametro] smallint NULL DEFAULT ((0)),
    [Serie_Certificado] varchar(100) NULL
)
GO
CREATE TABLE [dbo].[Keys] (
    [Filial] smallint NULL DEFAULT ((0)),
    [Serial] varchar(100) NULL
)
GO
CREATE TABLE [dbo].[NFe_Parametros] (
    [Codigo] smallint NULL,
    [NFe_Numero_Saida] int NULL DEFAULT ((0)),
    [NFCe_Numero] int NULL DEFAULT ((0)),
    [NFCe_Token] varchar(100) NULL,
    [NFCe_Seq_Token] varchar(100) NULL,
    [Obs1] varchar(max) NULL,
    [Obs2] varchar(max) NULL,
    [Obs3] varchar(max) NULL,
    [Obs4] varchar(max) NULL,
    [tpAmb] int NULL DEFAULT ((0)),
    [NFe_Serie] varchar(100) NULL
)
GO
CREATE TABLE [dbo].[Emprestimo_Saida] (
    [Ordem] int NULL DEFAULT ((0)),
    [Sequencia] int NULL DEFAULT ((0)),
    [Produto] varchar(100) NULL,
    [Cliente] bigint NULL DEFAULT ((0)),
    [Preco_Unitario] decimal(18, 2) NULL DEFAULT ((0)),
    [Data_Inicial] datetime NULL,
    [Data_Proximo_Acerto] datetime NULL,
    [Data_Ultimo_Acerto] datetime NULL,
    [Devolucao] decimal(18, 4) NULL DEFAULT ((0)),
    [Saldo] decimal(18, 2) NULL DEFAULT ((0)),
    [Concluido] bit NULL DEFAULT ((0))
)
GO
CREATE TABLE [dbo].[Contas_Pagar] (
    [ID] int IDENTITY(1,1) NOT NULL,
    [Identificador] varchar(100) NULL,
    [Filial] smallint NULL DEFAULT ((0)),
    [Filial_Nome] varchar(100) NULL,
    [Fornecedor] bigint NULL DEFAULT ((0)),
    [Fornecedor_Nome] varchar(100) NULL,
    [Sequencia] int NULL DEFAULT ((0)),
    [Nota] varchar(100) NULL,
    [Data_Criacao] datetime NULL,
    [Hora_Criacao] varchar(20) NULL,
    [Plano_Contas3] smallint NULL DEFAULT ((0)),
    [Centro_Custo_Div] smallint NULL DEFAULT ((0)),
    [Data_Competencia] datetime NULL,
    [Cheque_Pre] bit NULL DEFAULT ((0)),
    [Emissao] datetime NULL,
    [Vencimento] datetime NULL,
    [Vencimento_Original] datetime NULL,
    [Descricao] varchar(100) NULL,
    [Valor] decimal(18, 2) NULL DEFAULT ((0)),
    [Desconto] decimal(18, 2) NULL DEFAULT ((0)),
    [Juros] decimal(18, 2) NULL DEFAULT ((0)),
    [Multa] decimal(18, 2) NULL DEFAULT ((0)),
    [Valor_Pago] decimal(18, 2) NULL DEFAULT ((0)),
    [Data_Pagamento] datetime NULL,
    [Conta_Prevista] bit NULL DEFAULT ((0)),
    [Data_Alteracao] datetime NULL,
    [Origem_Tipo] varchar(100) NULL,
    [Origem_Selecao] varchar(100) NULL,
    [Origem_Tabela] varchar(100) NULL,
    [Link_Tipo] varchar(100) NULL,
    [Link_Selecao] varchar(100) NULL,
    [Link_Tabela] varchar(100) NULL,
    [Usuario] smallint NULL DEFAULT ((0)),
    [Renegociado] bit NULL DEFAULT ((0)),
    [Efetivado] bit NULL DEFAULT ((0)),
    [Dt_Efetivado] datetime NULL,
    [Usado_Pagar_Compra] bit NULL DEFAULT ((0)),
    [Usado_Pagar_Conta] bit NULL DEFAULT ((0)),
    [Conta_Cancelada] bit NULL DEFAULT ((0)),
    [Motivo_Cancelamento] varchar(100) NULL,
    [Usado_Credito_Fornec] bit NULL DEFAULT ((0)),
    [Valor_Credito_Fornec] decimal(18, 2) NULL DEFAULT ((0)),
    [Num_Recibo] varchar(100) NULL
)
GO
CREATE TABLE [dbo].[Caixas] (
    [Ordem] int IDENTITY(1,1) NOT NULL,
    [Filial] smallint NULL DEFAULT ((0)),
    [Codigo] smallint NULL,
    [Nome] varchar(100) NULL,
    [Todos_Operadores] bit NULL DEFAULT ((0)),
    [Operadores] varchar(100) NULL,
    [Data_Alteracao] datetime NULL
)
GO
CREATE TABLE [dbo].[Caixas_Dia] (
    [ID] int IDENTITY(1,1) NOT NULL,
    [Ordem] int NULL DEFAULT ((0)),
    [Ordem_Det] smallint NULL DEFAULT ((0)),
    [Filial] smallint NULL DEFAULT ((0)),
    [Caixa] smallint NULL DEFAULT ((0)),
    [Data] datetime NULL,
    [Hora] varchar(20) NULL,
    [Turno] smallint NULL DEFAULT ((0)),
    [Funcionario] smallint NULL DEFAULT ((0)),
    [Tipo] varchar(100) NULL,
    [Descricao] varchar(100) NULL,
    [Descricao_Outros] varchar(100) NULL,
    [Detalhe] varchar(100) NULL,
    [Saldo_Anterior] decimal(18, 2) NULL DEFAULT ((0)),
    [Dinheiro] decimal(18, 2) NULL DEFAULT ((0)),
    [Cheques] decimal(18, 2) NULL DEFAULT ((0)),
    [Cheques_Pre] decimal(18, 2) NULL DEFAULT ((0)),
    [Cartoes_Vista] decimal(18, 2) NULL DEFAULT ((0)),
    [Cartoes_Prazo] decimal(18, 2) NULL DEFAULT ((0)),
    [Parcelamento] decimal(18, 2) NULL DEFAULT ((0)),
    [Conta_Cliente] decimal(18, 2) NULL DEFAULT ((0)),
    [Vales] decimal(18, 2) NULL DEFAULT ((0)),
    [Outros] decimal(18, 2) NULL DEFAULT ((0)),
    [Saldo_Final] decimal(18, 2) NULL DEFAULT ((0)),
    [Total_Dinheiro] decimal(18, 2) NULL DEFAULT ((0)),
    [Total_Cheques] decimal(18, 2) NULL DEFAULT ((0)),
    [Total_Cheques_Pre] decimal(18, 2) NULL DEFAULT ((0)),
    [Total_Cartoes_Vista] decimal(18, 2) NULL DEFAULT ((0)),
    [Total_Cartoes_Prazo] decimal(18, 2) NULL DEFAULT ((0)),
    [Total_Parcelamento] decimal(18, 2) NULL DEFAULT ((0)),
    [Total_Conta_Cliente] decimal(18, 2) NULL DEFAULT ((0)),
    [Total_Vales] decimal(18, 2) NULL DEFAULT ((0)),
    [Total_Outros] decimal(18, 2) NULL DEFAULT ((0)),
    [Link_Tipo] varchar(100) NULL,
    [Link_Selecao] varchar(100) NULL,
    [Link_Tabela] varchar(100) NULL,
    [Ref_Interna] varchar(100) NULL,
    [Cli_For] bigint NULL DEFAULT ((0)),
    [Forma_Pagamento] varchar(100) NULL
)
GO
CREATE TABLE [dbo].[Movimento] (
    [Ide] uniqueidentifier NOT NULL,
    [Filial] smallint NULL DEFAULT ((0)),
    [Sequencia] int NULL DEFAULT ((0)),
    [Tipo] varchar(1) NULL,
    [Data] datetime NULL,
    [Cli_For] bigint NULL DEFAULT ((0)),
    [Vendedor] int NULL DEFAULT ((0)),
    [Operacao] int NULL DEFAULT ((0)),
    [Tipo_Operacao] varchar(100) NULL,
    [Caixa] int NULL DEFAULT ((0)),
    [Total_Produtos] decimal(18, 2) NULL DEFAULT ((0)),
    [Total_Desconto] decimal(18, 2) NULL DEFAULT ((0)),
    [Total_Final] decimal(18, 2) NULL DEFAULT ((0)),
    [Base_ICMS] decimal(18, 2) NULL DEFAULT ((0)),
    [Valor_ICMS] decimal(18, 2) NULL DEFAULT ((0)),
    [Base_ICMS_ST] decimal(18, 2) NULL DEFAULT ((0)),
    [Valor_ICMS_ST] decimal(18, 2) NULL DEFAULT ((0)),
    [Valor_PIS] decimal(18, 2) NULL DEFAULT ((0)),
    [Valor_COFINS] decimal(18, 2) NULL DEFAULT ((0)),
    [Valor_Aprox_Trib] decimal(18, 2) NULL DEFAULT ((0)),
    [Valor_Frete] decimal(18, 2) NULL DEFAULT ((0)),
    [Base_IPI] decimal(18, 2) NULL DEFAULT ((0)),
    [Recebido_Dinheiro] decimal(18, 2) NULL DEFAULT ((0)),
    [Recebido_Cartao] decimal(18, 2) NULL DEFAULT ((0)),
    [Recebido_Cheques] decimal(18, 2) NULL DEFAULT ((0)),
    [Recebido_Parcelamento] decimal(18, 2) NULL DEFAULT ((0)),
    [Recebido_Outro] decimal(18, 2) NULL DEFAULT ((0)),
    [Recebido_Troco] decimal(18, 2) NULL DEFAULT ((0)),
    [Frete_Tipo] int NULL DEFAULT ((0)),
    [Observacao] varchar(max) NULL,
    [Transportadora_ID] int NULL DEFAULT ((0)),
    [Transp_Nome] varchar(100) NULL,
    [Transp_Fisica_Juridica] varchar(100) NULL,
    [Transp_CNPJ] varchar(100) NULL,
    [Transp_Endereco] varchar(100) NULL,
    [Transp_Cidade] varchar(100) NULL,
    [Transp_UF] varchar(100) NULL,
    [Transp_IE] varchar(100) NULL,
    [Transp_RNTC] varchar(100) NULL,
    [Transp_Numero] varchar(100) NULL,
    [Transp_Numeracao] varchar(100) NULL,
    [Transp_Placa] varchar(100) NULL,
    [Transp_Placa_UF] varchar(100) NULL,
    [Transp_Marca] varchar(100) NULL,
    [Transp_Qtde] varchar(100) NULL,
    [Transp_Especie] varchar(100) NULL,
    [Peso_Liquido] decimal(18, 2) NULL DEFAULT ((0)),
    [Peso_Bruto] decimal(18, 2) NULL DEFAULT ((0)),
    [CCF] int NULL DEFAULT ((0)),
    [Efetivado] bit NULL DEFAULT ((0)),
    [Efetivado_Data] datetime NULL,
    [Efetivado_Por] int NULL DEFAULT ((0)),
    [EfetivadoEstoque] bit NULL DEFAULT ((0)),
    [EfetivadoEstoqueData] datetime NULL,
    [EfetivadoEstoquePor] int NULL DEFAULT ((0)),
    [EfetivadoFinanceiro] bit NULL DEFAULT ((0)),
    [EfetivadoFinanceiroData] datetime NULL,
    [EfetivadoFinanceiroPor] int NULL DEFAULT ((0)),
    [Liberado] bit NULL DEFAULT ((0)),
    [Data_Alteracao] datetime NULL
)
GO
CREATE TABLE [dbo].[Movimento_Produto] (
    [Ide] uniqueidentifier NOT NULL,
    [Movimento] uniqueidentifier NOT NULL,
    [Filial] smallint NULL DEFAULT ((0)),
    [Sequencia] int NULL DEFAULT ((0)),
    [Linha] int NULL DEFAULT ((0)),
    [Vendedor] int NULL DEFAULT ((0)),
    [Produto] varchar(100) NULL,
    [Tipo] varchar(100) NULL,
    [Qtde] decimal(18, 4) NULL DEFAULT ((0)),
    [Valor_Unit] decimal(18, 4) NULL DEFAULT ((0)),
    [Valor_Total] decimal(18, 2) NULL DEFAULT ((0)),
    [Desc_Valor] decimal(18, 2) NULL DEFAULT ((0)),
    [Valor_Final] decimal(18, 2) NULL DEFAULT ((0)),
    [Valor_Aprox_Trib] decimal(18, 2) NULL DEFAULT ((0))
)
GO
CREATE TABLE [dbo].[Movimento_Financeiro] (
    [Movimento] uniqueidentifier NOT NULL,
    [Filial] smallint NULL DEFAULT ((0)),
    [Sequencia] int NULL DEFAULT ((0)),
    [Linha] int NULL DEFAULT ((0)),
    [Tipo] varchar(100) NULL,
    [Valor] decimal(18, 2) NULL DEFAULT ((0)),
    [Vencimento] datetime NULL,
    [Parcelamento_Numero] varchar(100) NULL,
    [AdministradoraCartao] int NULL DEFAULT ((0)),
    [Banco] int NULL DEFAULT ((0)),
    [Cartao_Qtde] int NULL DEFAULT ((0))
)
GO
CREATE TABLE [dbo].[Movimento_NFe] (
    [Movimento] uniqueidentifier NOT NULL,
    [Filial] smallint NULL DEFAULT ((0)),
    [Sequencia] int NULL DEFAULT ((0)),
    [Modelo] int NULL DEFAULT ((0)),
    [Numero_Nota] int NULL DEFAULT ((0)),
    [Chave_Acesso] varchar(44) NULL,
    [Data_Autorizacao] datetime NULL,
    [Protocolo_Autorizacao] varchar(100) NULL,
    [NFe_Situacao] varchar(100) NULL,
    [Codigo_Status] int NULL DEFAULT ((0)),
    [Descricao_Status] varchar(100) NULL,
    [Tipo_Ambiente] int NULL DEFAULT ((0)),
    [Numero_Recibo] varchar(100) NULL,
    [Data_Hora_Recebimento] varchar(40) NULL,
    [Digest_Value] varchar(100) NULL,
    [XML_Autorizacao] varchar(max) NULL
)
GO
CREATE TABLE [dbo].[Movimento_DocumentoReferenciado] (
    [Movimento] uniqueidentifier NOT NULL,
    [Chave_Acesso] varchar(44) NULL,
    [Modelo] int NULL DEFAULT ((0))
)
GO
CREATE TABLE [dbo].[Classes_Imposto] (
    [Codigo] int NOT NULL,
    [Nome] varchar(100) NULL
)
GO
CREATE TABLE [dbo].[Unidades_Medida] (
    [Sigla] varchar(6) NOT NULL,
    [Nome] varchar(100) NULL
)
GO
CREATE TABLE [dbo].[Administradoras_Cartao] (
    [Codigo] int NOT NULL,
    [Nome] varchar(100) NULL,
    [Pix] bit NULL DEFAULT ((0))
)
GO
CREATE TABLE [dbo].[Bancos] (
    [Codigo] int NOT NULL,
    [Nome] varchar(100) NULL
)
GO
