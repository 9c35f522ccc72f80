-- Tables of the host database (Shop8, catalogue S8_Real) and of the ETrade database that the add-on
-- reads and writes, in their plainest working form; columns and types from the code.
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
    [NFe_Parametro] smallint NULL,
    [Extra11] varchar(100) NULL,
    [Extra12] varchar(100) NULL,
    [Optante_Simples] bit NULL,
    [CRT] varchar(10) NULL,
    [Ultima_Nota] int NULL,
    [Ultima_Sequencia] bigint NULL
)
GO
CREATE TABLE [dbo].[Configuracoes] (
    [Filial] int NULL,
    [Tela] varchar(100) NULL,
    [Funcao] varchar(100) NULL,
    [Configuracao1] varchar(100) NULL,
    [Configuracao2] varchar(100) NULL
)
GO
CREATE TABLE [dbo].[Usuarios_Ativos] (
    [Funcionario] smallint NULL,
    [Maquina] varchar(100) NULL,
    [Data] datetime NULL
)
GO
CREATE TABLE [dbo].[XLiberacao] (
    [Ordem] int NULL,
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
    [Ordem] int NULL,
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
    [Complemento] varchar(100) NULL,
    [Bairro] varchar(100) NULL,
    [Cidade] varchar(100) NULL,
    [Estado] varchar(100) NULL,
    [CEP] varchar(100) NULL,
    [CNPJ] varchar(100) NULL,
    [Inscricao] varchar(100) NULL,
    [Fone_1] varchar(100) NULL,
    [Fone_2] varchar(100) NULL,
    [Fax] varchar(100) NULL,
    [email] varchar(100) NULL,
    [email_Financeiro] varchar(100) NULL,
    [Email_NFe] varchar(100) NULL,
    [Bloqueado] bit NULL,
    [Inativo] bit NULL,
    [Data_Cadastro] datetime NULL,
    [Data_Alteracao] datetime NULL,
    [Comissao] decimal(18, 2) NULL,
    [Tabela_Preco] varchar(100) NULL
)
GO
CREATE TABLE [dbo].[Funcionarios] (
    [Codigo] smallint NOT NULL,
    [Nome] varchar(100) NULL,
    [Apelido] varchar(100) NULL,
    [Senha] varchar(100) NULL,
    [Superusuario] bit NULL,
    [Liberado] bit NULL,
    [Inativo] bit NULL,
    [Vendedor] bit NULL,
    [Tecnico] bit NULL,
    [Autoriza_Desconto] bit NULL,
    [Filial_Todas] bit NULL,
    [Comissao_Venda] decimal(18, 2) NULL,
    [Desconto_Maximo] decimal(18, 2) NULL,
    [Fornecedor] bigint NULL,
    [Extra2] varchar(100) NULL,
    [Data_Alteracao] datetime NULL
)
GO
CREATE TABLE [dbo].[Funcionarios_Filiais] (
    [Funcionario] smallint NULL,
    [Filial] smallint NULL,
    [Nao_Logar] bit NULL
)
GO
CREATE TABLE [dbo].[Funcionarios_Conf] (
    [Funcionario] smallint NULL,
    [Configuracao] varchar(100) NULL,
    [Valor] decimal(18, 2) NULL,
    [Valor_Money] decimal(18, 2) NULL,
    [Valor_Boolean] bit NULL
)
GO
CREATE TABLE [dbo].[FuncionariosPermissoes] (
    [Funcionario] smallint NULL,
    [Tela] varchar(100) NULL,
    [Acessar] bit NULL,
    [Gravar] bit NULL,
    [Efetivar] bit NULL,
    [Apagar] bit NULL,
    [Funcao] varchar(100) NULL,
    [Funcao_Permitir] bit NULL
)
GO
CREATE TABLE [dbo].[plugin_Produtos_FaixaComissao] (
    [ID] int IDENTITY(1,1) NOT NULL,
    [Produto] varchar(100) NULL,
    [Preco_Minimo] decimal(18, 2) NULL,
    [Preco_Maximo] decimal(18, 2) NULL,
    [Comissao] decimal(18, 2) NULL,
    [DataIN] datetime NOT NULL,
    [DataFN] datetime NOT NULL
)
GO
CREATE TABLE [dbo].[Ordem_Servico] (
    [Sequencia] int NULL,
    [Filial] smallint NULL,
    [Data] datetime NULL,
    [Codigo_Produto] varchar(100) NULL,
    [Fechada] bit NULL,
    [Tipo] varchar(100) NULL,
    [Problema1] varchar(100) NULL,
    [Problema2] varchar(100) NULL,
    [Problema3] varchar(100) NULL,
    [Valor_Total] decimal(18, 2) NULL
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
    [Fracionado] bit NULL,
    [Nome] varchar(100) NULL,
    [Classe] smallint NULL,
    [SubClasse] smallint NULL,
    [Grupo] smallint NULL,
    [Familia] smallint NULL,
    [Unidade_Venda] varchar(100) NULL,
    [Nome_Nota] varchar(100) NULL,
    [Classe_Imposto] smallint NULL,
    [Data_Alteracao] datetime NULL,
    [Data_Alteracao_Preco] datetime NULL,
    [Data_Cadastro] datetime NULL,
    [Preco1] decimal(18, 2) NULL,
    [Preco2] decimal(18, 2) NULL,
    [Preco3] decimal(18, 2) NULL,
    [Preco4] decimal(18, 2) NULL,
    [Preco5] decimal(18, 2) NULL,
    [Preco6] decimal(18, 2) NULL,
    [Preco7] decimal(18, 2) NULL,
    [Preco8] decimal(18, 2) NULL,
    [Preco9] decimal(18, 2) NULL,
    [Preco10] decimal(18, 2) NULL,
    [Preco11] decimal(18, 2) NULL,
    [Preco12] decimal(18, 2) NULL,
    [Preco13] decimal(18, 2) NULL,
    [Preco14] decimal(18, 2) NULL,
    [Preco15] decimal(18, 2) NULL,
    [Custo1] decimal(18, 2) NULL,
    [Custo2] decimal(18, 2) NULL,
    [Custo3] decimal(18, 2) NULL,
    [Custo4] decimal(18, 2) NULL,
    [Custo5] decimal(18, 2) NULL,
    [Custo6] decimal(18, 2) NULL,
    [Custo7] decimal(18, 2) NULL,
    [Custo8] decimal(18, 2) NULL,
    [Custo9] decimal(18, 2) NULL,
    [Custo10] decimal(18, 2) NULL,
    [Codigo_Fornecedor1] varchar(100) NULL,
    [Codigo_Fornecedor2] varchar(100) NULL,
    [Fornecedor1] bigint NULL,
    [Fornecedor2] bigint NULL,
    [Fornecedor3] bigint NULL,
    [Fornecedor4] bigint NULL,
    [Fornecedor5] bigint NULL,
    [Inativo] bit NULL,
    [NFe_NCM] varchar(100) NULL,
    [Obs] varchar(max) NULL,
    [Localizacao] varchar(100) NULL,
    [Medio2] decimal(18, 2) NULL,
    [CEST] varchar(100) NULL,
    [EAN] varchar(100) NULL,
    [Pesquisa_1] bigint NULL,
    [classificacao_fiscal] int NULL
)
GO
CREATE TABLE [dbo].[Produtos_Custo] (
    [Codigo] varchar(100) NULL,
    [Lucro_Perc] decimal(18, 4) NULL
)
GO
CREATE TABLE [dbo].[Codigos_da_Grade] (
    [Codigo] varchar(100) NULL,
    [Codigo_Original] varchar(100) NULL,
    [Tamanho] smallint NULL,
    [Cor] smallint NULL,
    [Codigo_Fornecedor1] varchar(100) NULL,
    [Codigo_Fornecedor2] varchar(100) NULL
)
GO
CREATE TABLE [dbo].[classif_fiscal] (
    [codigo] int NULL,
    [nome] varchar(100) NULL
)
GO
CREATE TABLE [dbo].[Pesquisa_1] (
    [Codigo] bigint NULL,
    [Nome] varchar(100) NULL
)
GO
CREATE TABLE [dbo].[Estoque_Atual] (
    [Filial] smallint NULL,
    [Produto] varchar(100) NULL,
    [Tamanho] smallint NULL,
    [Cor] smallint NULL,
    [Classe] smallint NULL,
    [SubClasse] smallint NULL,
    [Grupo] smallint NULL,
    [Familia] smallint NULL,
    [Estoque_Atual] decimal(18, 4) NULL,
    [Ultima_Data] datetime NULL,
    [Iniciado] bit NULL,
    [Estoque_Minimo] decimal(18, 4) NULL,
    [Estoque_Ideal] decimal(18, 4) NULL
)
GO
CREATE TABLE [dbo].[Mov_Produtos] (
    [Filial] smallint NULL,
    [Data] datetime NULL,
    [Hora] varchar(20) NULL,
    [Produto] varchar(100) NULL,
    [Serie] varchar(100) NULL,
    [Classe] smallint NULL,
    [SubClasse] smallint NULL,
    [Grupo] smallint NULL,
    [Familia] smallint NULL,
    [Estoque_Anterior] decimal(18, 4) NULL,
    [Tipo_Movimento] varchar(3) NULL,
    [Descricao] varchar(100) NULL,
    [Altera_Estoque] bit NULL,
    [Entrada] decimal(18, 4) NULL,
    [Valor_Entrada] decimal(18, 2) NULL,
    [Saida] decimal(18, 4) NULL,
    [Valor_Saida] decimal(18, 2) NULL,
    [Estoque_Final] decimal(18, 4) NULL,
    [Data_Atualizacao] datetime NULL,
    [Hora_Atualizacao] varchar(20) NULL,
    [Cli_For] bigint NULL,
    [Usuario] smallint NULL,
    [Sequencia] int NULL,
    [Nota] int NULL,
    [Tamanho] smallint NULL,
    [Cor] smallint NULL,
    [Custo] decimal(18, 2) NULL,
    [Comissionado] bigint NULL,
    [Comissionado_Perc] decimal(18, 2) NULL,
    [Vendedor1] smallint NULL,
    [Linha] smallint NULL,
    [Codigo_Sem_Grade] varchar(100) NULL
)
GO
CREATE TABLE [dbo].[Series] (
    [Filial] smallint NULL,
    [Produto] varchar(100) NULL,
    [Serie] varchar(100) NULL,
    [Ordem] int NULL,
    [Descricao] varchar(100) NULL,
    [Cliente] bigint NULL,
    [Disponivel] bit NULL,
    [Data] datetime NULL,
    [Sequencia] int NULL
)
GO
CREATE TABLE [dbo].[Transferencia_Master] (
    [Filial] smallint NULL,
    [Transferencia] int IDENTITY(1,1) NOT NULL,
    [Tipo_Transferencia] int NULL,
    [Descricao] varchar(100) NULL,
    [Data_Inicio] datetime NULL,
    [Filial_Destino] smallint NULL,
    [Situacao] varchar(1) NULL,
    [Transferir_Sem_Estoque] bit NULL,
    [Mostrar_Preco] bit NULL,
    [Tabela_Preco] varchar(100) NULL,
    [Data_Transferencia] datetime NULL,
    [Hora_Transferencia] varchar(20) NULL,
    [Usuario_Confirmacao] smallint NULL,
    [Data_Confirmacao] datetime NULL,
    [Hora_Confirmacao] varchar(20) NULL
)
GO
CREATE TABLE [dbo].[Transferencia] (
    [Ordem] int IDENTITY(1,1) NOT NULL,
    [Filial] smallint NULL,
    [Transferencia] int NULL,
    [Produto] varchar(100) NULL,
    [Ordenacao] varchar(100) NULL,
    [Tipo] varchar(100) NULL,
    [Nome] varchar(100) NULL,
    [Fracionado] bit NULL,
    [Qtde] decimal(18, 4) NULL,
    [Preco_Unitario] decimal(18, 2) NULL,
    [Preco_Total] decimal(18, 2) NULL,
    [Cod_Tamanho] smallint NULL,
    [Nome_Tamanho] varchar(100) NULL,
    [Cod_Cor] smallint NULL,
    [Nome_Cor] varchar(100) NULL,
    [Edicao] varchar(100) NULL,
    [Serie] varchar(100) NULL,
    [Lote] varchar(100) NULL,
    [Validade] datetime NULL,
    [Linha] int NULL
)
GO
CREATE TABLE [dbo].[Transferencia_Series] (
    [Filial] smallint NULL,
    [Sequencia] int NULL,
    [Linha] int NULL,
    [Serie] varchar(100) NULL,
    [Conferido] bit NULL
)
GO
CREATE TABLE [dbo].[Etiquetas_Imprimir] (
    [Filial] int NULL,
    [Funcionario] int NULL,
    [Produto] varchar(100) NULL,
    [Quantidade] decimal(18, 4) NULL,
    [Fornecedor] int NULL
)
GO
CREATE TABLE [dbo].[Entradas] (
    [Filial] smallint NULL,
    [Sequencia] int NULL,
    [Data] datetime NULL,
    [Cod_Operacao] int NULL,
    [Tipo_Operacao] varchar(100) NULL,
    [Operador] smallint NULL,
    [Fornecedor] bigint NULL,
    [Hora_Gravado] varchar(20) NULL,
    [Plano_Conta] int NULL,
    [Plano_Conta_Frete] int NULL,
    [Produtos] decimal(18, 2) NULL,
    [Total] decimal(18, 2) NULL,
    [Pedido] varchar(100) NULL,
    [Troca_Da_Saida] decimal(18, 0) NULL,
    [Observacoes] varchar(max) NULL,
    [Nota_Impressa] int NULL,
    [Desconto] decimal(18, 2) NULL,
    [Base_ICMS] decimal(18, 2) NULL,
    [Valor_ICMS] decimal(18, 2) NULL,
    [Base_ICMS_Subs] decimal(18, 2) NULL,
    [Valor_ICMS_Subs] decimal(18, 2) NULL,
    [Valor_PIS] decimal(18, 2) NULL,
    [Valor_Cofins] decimal(18, 2) NULL,
    [Frete_Valor] decimal(18, 2) NULL,
    [Despesas_Ace_Valor] decimal(18, 2) NULL,
    [Transportadora] bigint NULL,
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
    [NFe_Digitada] bit NULL,
    [NSU] varchar(100) NULL,
    [Perc_Retencao_Servicos_IR] decimal(18, 2) NULL,
    [Data_Recebimento] datetime NULL
)
GO
CREATE TABLE [dbo].[Entradas_Produtos] (
    [Filial] smallint NULL,
    [Sequencia] int NULL,
    [Linha] smallint NULL,
    [Codigo] varchar(100) NULL,
    [Tipo_Prod] varchar(100) NULL,
    [Tabela_Preco] varchar(100) NULL,
    [Digitos_Preco] smallint NULL,
    [Qtde_Caixas] smallint NULL,
    [Qtde_Por_Caixa] decimal(18, 4) NULL,
    [Preco_Caixa] decimal(18, 2) NULL,
    [Qtde] decimal(18, 4) NULL,
    [Preco_Unit] decimal(18, 2) NULL,
    [Preco_Total] decimal(18, 2) NULL,
    [Preco_com_Desc] decimal(18, 2) NULL,
    [Preco_com_IPI] decimal(18, 2) NULL,
    [Preco_Final] decimal(18, 2) NULL,
    [Preco_Tabela] decimal(18, 2) NULL,
    [Custo_Unitario] decimal(18, 2) NULL,
    [Custo_Total] decimal(18, 2) NULL,
    [Codigo_Sem_Grade] varchar(100) NULL,
    [Cor] smallint NULL,
    [Tamanho] smallint NULL,
    [Complemento] varchar(100) NULL,
    [Desconto_Valor] decimal(18, 2) NULL,
    [FCI_Perc] decimal(18, 2) NULL,
    [Valor_Frete] decimal(18, 2) NULL,
    [Valor_Despesas_Ace] decimal(18, 2) NULL,
    [Base_ICMS] decimal(18, 2) NULL,
    [Perc_ICMS] decimal(18, 2) NULL,
    [Perc_Red_ICMS] decimal(18, 2) NULL,
    [Valor_ICMS] decimal(18, 2) NULL,
    [Base_ICMS_Subs] decimal(18, 2) NULL,
    [Perc_ICMS_Subs_Soma_Total] decimal(18, 2) NULL,
    [Valor_ICMS_Subs] decimal(18, 2) NULL,
    [Base_IPI] decimal(18, 2) NULL,
    [Perc_IPI] decimal(18, 2) NULL,
    [Valor_IPI] decimal(18, 2) NULL,
    [Valor_PIS] decimal(18, 2) NULL,
    [Valor_Cofins] decimal(18, 2) NULL,
    [Perc_CSOSN] decimal(18, 2) NULL,
    [Valor_CSOSN] decimal(18, 2) NULL
)
GO
CREATE TABLE [dbo].[Saidas] (
    [Filial] smallint NULL,
    [Sequencia] int NULL,
    [Data] datetime NULL,
    [Cod_Operacao] smallint NULL,
    [Tipo_Operacao] varchar(100) NULL,
    [Caixa] smallint NULL,
    [Operador] smallint NULL,
    [Vendedor1] smallint NULL,
    [Vendedor2] smallint NULL,
    [Conta_Boleto] smallint NULL,
    [Cliente] bigint NULL,
    [Comissionado] bigint NULL,
    [Transportadora] bigint NULL,
    [Tabela] varchar(20) NULL,
    [Produtos] decimal(18, 2) NULL,
    [Desconto_Produtos] decimal(18, 2) NULL,
    [Frete] decimal(18, 2) NULL,
    [Total] decimal(18, 2) NULL,
    [Recebe_Dinheiro] decimal(18, 2) NULL,
    [Recebe_Cheques] decimal(18, 2) NULL,
    [Recebe_Cheques_Pre] decimal(18, 2) NULL,
    [Recebe_Parcelamento] decimal(18, 2) NULL,
    [Recebe_Banco_Valor] decimal(18, 2) NULL,
    [Recebe_Credito_Cliente] decimal(18, 2) NULL,
    [Recebe_Cartao_Debito] decimal(18, 2) NULL,
    [Recebe_Cartao_Credito] decimal(18, 2) NULL,
    [Recebe_Troco] decimal(18, 2) NULL,
    [Total_Vista] decimal(18, 2) NULL,
    [Total_Prazo] decimal(18, 2) NULL,
    [Custo_Produtos] decimal(18, 2) NULL,
    [Desconto_Perc] decimal(18, 2) NULL,
    [Perc_Desconto] decimal(18, 2) NULL,
    [Peso_Liquido] decimal(18, 2) NULL,
    [Peso_Bruto] decimal(18, 2) NULL,
    [Tot_Pecas] decimal(18, 2) NULL,
    [Base_ICMS] decimal(18, 2) NULL,
    [Valor_ICMS] decimal(18, 2) NULL,
    [Base_ICMS_Subs] decimal(18, 2) NULL,
    [Valor_ICMS_Subs] decimal(18, 2) NULL,
    [Valor_PIS] decimal(18, 2) NULL,
    [Valor_Cofins] decimal(18, 2) NULL,
    [Total_Carga_Tributaria] decimal(18, 2) NULL,
    [Valor_IPI] decimal(18, 2) NULL,
    [Despesa_Acessoria] decimal(18, 2) NULL,
    [Trocas] decimal(18, 2) NULL,
    [Frete_Tipo] varchar(1) NULL,
    [Hora_Gravado] datetime NULL,
    [Nota_Impressa] int NULL,
    [Referencia_Interna] varchar(100) NULL,
    [NFe] varchar(100) NULL,
    [NFCe] varchar(100) NULL,
    [NFCe_Numero] int NULL,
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
    [Frete_Soma] bit NULL,
    [Desfeita_Estoque] bit NULL,
    [Desfeita_Financ] bit NULL,
    [Cupom_Fiscal] int NULL,
    [Data_Efetiva_Financ] datetime NULL
)
GO
CREATE TABLE [dbo].[Saidas_Produtos] (
    [Filial] smallint NULL,
    [Sequencia] int NULL,
    [Linha] smallint NULL,
    [Codigo] varchar(100) NULL,
    [Tabela_Preco] varchar(100) NULL,
    [Codigo_Sem_Grade] varchar(100) NULL,
    [Complemento] varchar(100) NULL,
    [Vendedor] smallint NULL,
    [Vendedor2] smallint NULL,
    [Tamanho] smallint NULL,
    [Cor] smallint NULL,
    [Classe_Imposto] int NULL,
    [Qtde] decimal(18, 4) NULL,
    [Preco_Unit] decimal(18, 2) NULL,
    [Preco_Tabela] decimal(18, 2) NULL,
    [Preco_Total] decimal(18, 2) NULL,
    [Preco_com_Desc] decimal(18, 2) NULL,
    [Preco_Final] decimal(18, 2) NULL,
    [Desconto_Perc] decimal(18, 2) NULL,
    [Desconto_Valor] decimal(18, 2) NULL,
    [Custo_Unitario] decimal(18, 2) NULL,
    [Custo_Total] decimal(18, 2) NULL,
    [Despesa_Acessoria] decimal(18, 2) NULL,
    [Valor_Carga_Tributaria] decimal(18, 2) NULL,
    [Valor_Frete] decimal(18, 2) NULL,
    [Valor_Frete_Pago_Cliente] decimal(18, 2) NULL,
    [Digitos_Preco] smallint NULL,
    [Comissionado] bigint NULL,
    [Base_ICMS] decimal(18, 2) NULL,
    [Perc_ICMS] decimal(18, 2) NULL,
    [Perc_Red_ICMS] decimal(18, 2) NULL,
    [Valor_ICMS] decimal(18, 2) NULL,
    [Base_ICMS_Subs] decimal(18, 2) NULL,
    [Perc_ICMS_Subs_Soma_Total] decimal(18, 2) NULL,
    [Valor_ICMS_Subs] decimal(18, 2) NULL,
    [Base_IPI] decimal(18, 2) NULL,
    [Perc_IPI] decimal(18, 2) NULL,
    [Valor_IPI] decimal(18, 2) NULL,
    [Valor_PIS] decimal(18, 2) NULL,
    [Valor_Cofins] decimal(18, 2) NULL,
    [Perc_CSOSN] decimal(18, 2) NULL,
    [Valor_CSOSN] decimal(18, 2) NULL
)
GO
CREATE TABLE [dbo].[Saidas_Recebimento] (
    [ID] int IDENTITY(1,1) NOT NULL,
    [Filial] smallint NULL,
    [Sequencia] int NULL,
    [Tipo] varchar(100) NULL,
    [Ordem] smallint NULL,
    [Bom_Para] datetime NULL,
    [Valor] decimal(18, 2) NULL,
    [Parcelas] smallint NULL,
    [Banco] smallint NULL,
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
    [Numero_Nota] int NULL,
    [Xml_NFe] varchar(max) NULL,
    [Xml_cancNFe] varchar(max) NULL,
    [XML_retCancNFe] varchar(max) NULL,
    [Email_Enviado] bit NULL,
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
    [Nota_Cancelada] bit NULL,
    [Data_Cancelamento] datetime NULL,
    [Hora_Cancelamento] varchar(20) NULL,
    [Protocolo_Cancelamento] varchar(100) NULL,
    [Digest_Value] varchar(100) NULL
)
GO
CREATE TABLE [dbo].[NFCe_Saidas] (
    [NFCe] varchar(44) NULL,
    [Numero_NFCe] int NULL,
    [Xml_NFCe] varchar(max) NULL,
    [Xml_cancNFCe] varchar(max) NULL,
    [XML_retCancNFCe] varchar(max) NULL,
    [Email_Enviado] bit NULL,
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
    [Nota_Cancelada] bit NULL,
    [Data_Cancelamento] datetime NULL,
    [Hora_Cancelamento] varchar(20) NULL,
    [Protocolo_Cancelamento] varchar(100) NULL,
    [Digest_Value] varchar(100) NULL
)
GO
CREATE TABLE [dbo].[NFe_Entradas] (
    [NFe] varchar(44) NULL,
    [Numero_Nota] int NULL,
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
    [Nota_Cancelada] bit NULL,
    [Data_Cancelamento] datetime NULL,
    [Hora_Cancelamento] varchar(20) NULL,
    [Protocolo_Cancelamento] varchar(100) NULL,
    [Digest_Value] varchar(100) NULL
)
GO
CREATE TABLE [dbo].[Contas_Receber] (
    [ID] int IDENTITY(1,1) NOT NULL,
    [Filial] smallint NULL,
    [Tipo] varchar(100) NULL,
    [Sequencia] bigint NULL,
    [Cliente] bigint NULL,
    [Tipo_Parcelamento] varchar(100) NULL,
    [Emissao] datetime NULL,
    [Vencimento] datetime NULL,
    [Valor] decimal(18, 2) NULL,
    [Nota] int NULL,
    [Parcela] smallint NULL,
    [Fatura] varchar(100) NULL,
    [Descricao] varchar(100) NULL,
    [Nosso_Numero] varchar(100) NULL,
    [Valor_Recebido] decimal(18, 2) NULL,
    [Juros] decimal(18, 2) NULL,
    [Data_Recebimento] datetime NULL,
    [Link_Tipo] varchar(100) NULL,
    [Efetivado] bit NULL,
    [Dt_Efetivado] datetime NULL
)
GO
CREATE TABLE [dbo].[Carga_Tributaria] (
    [NCM] varchar(100) NULL,
    [Aliq_Nacional] decimal(18, 2) NULL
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
    [Classe_Imposto] smallint NULL,
    [Operacao] int NULL,
    [CFOP] int NULL,
    [CST_ICMS] varchar(100) NULL,
    [Tipo_Base_Calculo] varchar(100) NULL,
    [Imp_Fiscal_Tipo] varchar(100) NULL,
    [CST_PIS] varchar(100) NULL,
    [CST_ICMS_Simples] varchar(100) NULL,
    [CST_IPI] varchar(100) NULL,
    [Percentual_ICMS] decimal(18, 2) NULL,
    [Extra6] decimal(18, 2) NULL,
    [MVA] decimal(18, 2) NULL,
    [Base_Perc_Red] decimal(18, 2) NULL,
    [Base_Perc_Valor] decimal(18, 2) NULL,
    [Base_Valor] decimal(18, 2) NULL,
    [Base_Perc_Red_Normal] decimal(18, 2) NULL,
    [ICMS_Diferido_Perc] decimal(18, 2) NULL,
    [Imp_Fiscal_ICMS] decimal(18, 2) NULL,
    [Perc_Pis] decimal(18, 2) NULL,
    [Perc_Pis_ST] decimal(18, 2) NULL,
    [Perc_Cofins] decimal(18, 2) NULL,
    [Perc_Cofins_ST] decimal(18, 2) NULL,
    [Percentual_IPI] decimal(18, 2) NULL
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
    [Versao] decimal(18, 2) NULL
)
GO
CREATE TABLE [dbo].[Email_Configuracao] (
    [Configuracao] varchar(100) NULL,
    [Servidor] varchar(100) NULL,
    [Nome] varchar(100) NULL,
    [Email] varchar(100) NULL,
    [Cc] varchar(100) NULL,
    [Bcc] varchar(100) NULL,
    [Usuario] smallint NULL,
    [Senha] varchar(100) NULL,
    [SSL] bit NULL,
    [Porta] int NULL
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
    [Codigo_NFe_Parametro] smallint NULL,
    [Serie_Certificado] varchar(100) NULL
)
GO
CREATE TABLE [dbo].[NFe_Parametros] (
    [Codigo] smallint NULL,
    [NFe_Numero_Saida] int NULL,
    [NFCe_Numero] int NULL,
    [NFCe_Token] varchar(100) NULL,
    [NFCe_Seq_Token] varchar(100) NULL,
    [Obs1] varchar(max) NULL,
    [Obs2] varchar(max) NULL,
    [Obs3] varchar(max) NULL,
    [Obs4] varchar(max) NULL,
    [tpAmb] int NULL,
    [NFe_Serie] varchar(100) NULL
)
GO
CREATE TABLE [dbo].[Emprestimo_Saida] (
    [Ordem] int NULL,
    [Sequencia] int NULL,
    [Produto] varchar(100) NULL,
    [Cliente] bigint NULL,
    [Preco_Unitario] decimal(18, 2) NULL,
    [Data_Inicial] datetime NULL,
    [Data_Proximo_Acerto] datetime NULL,
    [Data_Ultimo_Acerto] datetime NULL,
    [Devolucao] decimal(18, 4) NULL,
    [Saldo] decimal(18, 2) NULL,
    [Concluido] bit NULL
)
GO
CREATE TABLE [dbo].[Contas_Pagar] (
    [ID] int IDENTITY(1,1) NOT NULL,
    [Identificador] bigint NULL,
    [Filial] smallint NULL,
    [Filial_Nome] varchar(100) NULL,
    [Fornecedor] bigint NULL,
    [Fornecedor_Nome] varchar(100) NULL,
    [Sequencia] varchar(100) NULL,
    [Nota] varchar(100) NULL,
    [Data_Criacao] datetime NULL,
    [Hora_Criacao] varchar(20) NULL,
    [Plano_Contas3] varchar(100) NULL,
    [Centro_Custo_Div] varchar(100) NULL,
    [Data_Competencia] datetime NULL,
    [Cheque_Pre] bit NULL,
    [Emissao] datetime NULL,
    [Vencimento] datetime NULL,
    [Vencimento_Original] datetime NULL,
    [Descricao] varchar(100) NULL,
    [Valor] decimal(18, 2) NULL,
    [Desconto] decimal(18, 2) NULL,
    [Juros] decimal(18, 2) NULL,
    [Multa] decimal(18, 2) NULL,
    [Valor_Pago] decimal(18, 2) NULL,
    [Data_Pagamento] datetime NULL,
    [Conta_Prevista] bit NULL,
    [Data_Alteracao] datetime NULL,
    [Origem_Tipo] varchar(100) NULL,
    [Origem_Selecao] varchar(100) NULL,
    [Origem_Tabela] varchar(100) NULL,
    [Link_Tipo] varchar(100) NULL,
    [Link_Selecao] varchar(100) NULL,
    [Link_Tabela] varchar(100) NULL,
    [Usuario] smallint NULL,
    [Renegociado] bit NULL,
    [Efetivado] bit NULL,
    [Dt_Efetivado] datetime NULL,
    [Usado_Pagar_Compra] bit NULL,
    [Usado_Pagar_Conta] bit NULL,
    [Conta_Cancelada] bit NULL,
    [Motivo_Cancelamento] varchar(100) NULL,
    [Usado_Credito_Fornec] bit NULL,
    [Valor_Credito_Fornec] decimal(18, 2) NULL,
    [Num_Recibo] varchar(100) NULL
)
GO
CREATE TABLE [dbo].[Caixas] (
    [Ordem] int IDENTITY(1,1) NOT NULL,
    [Filial] smallint NULL,
    [Codigo] smallint NULL,
    [Nome] varchar(100) NULL,
    [Todos_Operadores] bit NULL,
    [Operadores] varchar(100) NULL,
    [Data_Alteracao] datetime NULL
)
GO
CREATE TABLE [dbo].[Caixas_Dia] (
    [ID] int IDENTITY(1,1) NOT NULL,
    [Ordem] int NULL,
    [Ordem_Det] smallint NULL,
    [Filial] smallint NULL,
    [Caixa] smallint NULL,
    [Data] datetime NULL,
    [Hora] varchar(20) NULL,
    [Turno] smallint NULL,
    [Funcionario] smallint NULL,
    [Tipo] varchar(100) NULL,
    [Descricao] varchar(100) NULL,
    [Descricao_Outros] varchar(100) NULL,
    [Detalhe] varchar(100) NULL,
    [Saldo_Anterior] decimal(18, 2) NULL,
    [Dinheiro] decimal(18, 2) NULL,
    [Cheques] decimal(18, 2) NULL,
    [Cheques_Pre] decimal(18, 2) NULL,
    [Cartoes_Vista] decimal(18, 2) NULL,
    [Cartoes_Prazo] decimal(18, 2) NULL,
    [Parcelamento] decimal(18, 2) NULL,
    [Conta_Cliente] decimal(18, 2) NULL,
    [Vales] decimal(18, 2) NULL,
    [Outros] decimal(18, 2) NULL,
    [Saldo_Final] decimal(18, 2) NULL,
    [Total_Dinheiro] decimal(18, 2) NULL,
    [Total_Cheques] decimal(18, 2) NULL,
    [Total_Cheques_Pre] decimal(18, 2) NULL,
    [Total_Cartoes_Vista] decimal(18, 2) NULL,
    [Total_Cartoes_Prazo] decimal(18, 2) NULL,
    [Total_Parcelamento] decimal(18, 2) NULL,
    [Total_Conta_Cliente] decimal(18, 2) NULL,
    [Total_Vales] decimal(18, 2) NULL,
    [Total_Outros] decimal(18, 2) NULL,
    [Link_Tipo] varchar(100) NULL,
    [Link_Selecao] varchar(100) NULL,
    [Link_Tabela] varchar(100) NULL,
    [Ref_Interna] varchar(100) NULL,
    [Cli_For] bigint NULL,
    [Forma_Pagamento] varchar(100) NULL
)
GO
