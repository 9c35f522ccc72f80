#!/bin/bash
# Test certificates for the tax-authority stand-in (stubs/Sefaz), made with openssl in run/certs:
#   ca.crt        a local authority, trusted by Mono (cert-sync)
#   servidor.pfx  the stand-in's HTTPS certificate for 127.0.0.1
#   loja.pfx      the branch's A1 certificate, imported with its key into Mono's CurrentUser MY
#                 store (certmgr); its serial number is in loja.serial (NFe_Certificados.Serie_Certificado)
set -e
cd "$(dirname "$0")/../.."
DIR=run/certs
# Mono does not always tie a freshly imported certificate to its key (some generated keys stay
# unlinked, and signing then fails with "Signing key is not loaded"): such a certificate is made anew
tem_chave() {
  csharp -e 'var s = new System.Security.Cryptography.X509Certificates.X509Store("My", System.Security.Cryptography.X509Certificates.StoreLocation.CurrentUser); s.Open(0);
    foreach (var c in s.Certificates) if (c.Subject.Contains("LOJA TESTE") && !c.HasPrivateKey) System.Environment.Exit(1);' >/dev/null 2>&1
}
if [ -f $DIR/loja.serial ] && certmgr -list -c My 2>/dev/null | grep -q "LOJA TESTE" && tem_chave; then exit 0; fi
rm -rf $DIR; mkdir -p $DIR; cd $DIR
openssl req -x509 -newkey rsa:2048 -nodes -keyout ca.key -out ca.crt -days 3650 -subj "/CN=SEFAZ Stand-in CA $(date +%s%N)" 2>/dev/null
openssl req -newkey rsa:2048 -nodes -keyout servidor.key -out servidor.csr -subj "/CN=127.0.0.1" 2>/dev/null
printf "subjectAltName=IP:127.0.0.1,DNS:127.0.0.1,DNS:localhost\nextendedKeyUsage=serverAuth\n" > servidor.ext
openssl x509 -req -in servidor.csr -CA ca.crt -CAkey ca.key -set_serial 1001 -out servidor.crt -days 3650 -extfile servidor.ext 2>/dev/null
openssl pkcs12 -export -out servidor.pfx -inkey servidor.key -in servidor.crt -passout pass:sefaz
cert-sync ca.crt >/dev/null 2>&1 || cert-sync --user ca.crt >/dev/null
for tentativa in 1 2 3 4 5; do
  openssl req -newkey rsa:2048 -nodes -keyout loja.key -out loja.csr -subj "/C=BR/O=Loja Teste Ltda/CN=LOJA TESTE LTDA:11111111000191" 2>/dev/null
  printf "extendedKeyUsage=clientAuth,emailProtection\nkeyUsage=digitalSignature,keyEncipherment,nonRepudiation\n" > loja.ext
  openssl x509 -req -in loja.csr -CA ca.crt -CAkey ca.key -set_serial 0x5A17E5 -out loja.crt -days 3650 -extfile loja.ext 2>/dev/null
  openssl pkcs12 -export -certpbe PBE-SHA1-3DES -keypbe PBE-SHA1-3DES -macalg sha1 -out loja.pfx -inkey loja.key -in loja.crt -passout pass:loja
  openssl x509 -in loja.crt -noout -serial | cut -d= -f2 > loja.serial
  # certificates of earlier runs share the serial number: all of them leave the store (certmgr -del takes the hash)
  for h in $(certmgr -list -c My 2>/dev/null | awk '/Subject Name:.*LOJA TESTE/{s=1} /Unique Hash:/{if(s)print $3; s=0}'); do
    certmgr -del -c My "$h" >/dev/null
  done
  certmgr -importKey -c -p loja My loja.pfx >/dev/null
  certmgr -add -c My loja.crt >/dev/null
  tem_chave && break
done
# the add-on opens the store by the Windows name "MY"; Mono's store folders are case-sensitive
[ -L "$HOME/.config/.mono/certs/MY" ] || rm -rf "$HOME/.config/.mono/certs/MY"
ln -sfn My "$HOME/.config/.mono/certs/MY"
