using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;

namespace Ralvatix.Tools.Ftp
{
    /// <summary>
    /// Простой FTP-клиент поверх FtpWebRequest: проверка соединения, каталоги, выгрузка файлов.
    /// Относительные пути отсчитываются от текущего рабочего каталога клиента.
    /// </summary>
    public class FtpClient
    {
        private readonly Uri m_serverUri;
        private readonly NetworkCredential m_credentials;
        // Текущий рабочий каталог относительно корня сервера, без начального и конечного '/'
        private string m_workingDirectory = string.Empty;

        /// <summary>
        /// Создает клиент.
        /// </summary>
        /// <param name="serverUri">адрес сервера, например ftp://host или ftp://host/folder</param>
        /// <param name="login">имя пользователя</param>
        /// <param name="password">пароль</param>
        public FtpClient(string serverUri, string login, string password)
        {
            if (serverUri == null)
                throw new ArgumentNullException("serverUri");

            string uri = serverUri.Trim();
            if (uri.IndexOf("://", StringComparison.Ordinal) < 0)
                uri = "ftp://" + uri;
            m_serverUri = new Uri(uri.TrimEnd('/') + "/");
            m_credentials = new NetworkCredential(login ?? string.Empty, password ?? string.Empty);
        }

        /// <summary>
        /// Пассивный режим передачи данных (по умолчанию включен).
        /// </summary>
        public bool UsePassive { get; set; } = true;

        /// <summary>
        /// Текущий рабочий каталог относительно адреса сервера.
        /// </summary>
        public string WorkingDirectory
        {
            get { return m_workingDirectory; }
        }

        /// <summary>
        /// Проверяет соединение с сервером.
        /// </summary>
        /// <returns>пустая строка, если соединение есть; иначе текст ошибки</returns>
        public string GetConnectionStatus()
        {
            try
            {
                ListDirectory();
                return string.Empty;
            }
            catch (WebException exception)
            {
                return exception.Message;
            }
            catch (UriFormatException exception)
            {
                return exception.Message;
            }
            catch (IOException exception)
            {
                return exception.Message;
            }
        }

        /// <summary>
        /// Проверяет, есть ли каталог с заданным именем в текущем рабочем каталоге.
        /// </summary>
        public bool FindDirectory(string name)
        {
            if (string.IsNullOrEmpty(name))
                return false;
            foreach (string entry in ListDirectory())
            {
                // Некоторые серверы возвращают пути вида "folder/name"
                string entryName = entry.TrimEnd('/');
                int slash = entryName.LastIndexOf('/');
                if (slash >= 0)
                    entryName = entryName.Substring(slash + 1);
                if (string.Equals(entryName, name, StringComparison.Ordinal))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Создает каталог в текущем рабочем каталоге.
        /// </summary>
        public void MakeDirectory(string name)
        {
            FtpWebRequest request = CreateRequest(Combine(m_workingDirectory, name), WebRequestMethods.Ftp.MakeDirectory);
            using (request.GetResponse())
            {
            }
        }

        /// <summary>
        /// Переходит в каталог (относительно текущего; "/" в начале - от адреса сервера, ".." - на уровень выше).
        /// </summary>
        public void ChangeWorkingDirectory(string name)
        {
            if (string.IsNullOrEmpty(name))
                return;
            if (name.StartsWith("/", StringComparison.Ordinal))
            {
                m_workingDirectory = name.Trim('/');
                return;
            }
            if (name == "..")
            {
                int slash = m_workingDirectory.LastIndexOf('/');
                m_workingDirectory = slash < 0 ? string.Empty : m_workingDirectory.Substring(0, slash);
                return;
            }
            m_workingDirectory = Combine(m_workingDirectory, name);
        }

        /// <summary>
        /// Выгружает данные в файл текущего рабочего каталога. Если файл с таким именем
        /// уже есть, к имени добавляется счетчик: "Report(1).pdf", "Report(2).pdf"...
        /// </summary>
        /// <param name="data">содержимое файла</param>
        /// <param name="fileName">имя файла; используется только последняя часть пути</param>
        public void UploadFileWithUniqueName(byte[] data, string fileName)
        {
            if (data == null)
                throw new ArgumentNullException("data");
            if (string.IsNullOrEmpty(fileName))
                throw new ArgumentNullException("fileName");

            string name = fileName.Replace('\\', '/');
            int slash = name.LastIndexOf('/');
            if (slash >= 0)
                name = name.Substring(slash + 1);

            string uniqueName = GetUniqueName(name, new HashSet<string>(ListDirectory(), StringComparer.Ordinal));

            FtpWebRequest request = CreateRequest(Combine(m_workingDirectory, uniqueName), WebRequestMethods.Ftp.UploadFile);
            request.UseBinary = true;
            request.ContentLength = data.Length;
            using (Stream stream = request.GetRequestStream())
            {
                stream.Write(data, 0, data.Length);
            }
            using (request.GetResponse())
            {
            }
        }

        private static string GetUniqueName(string name, ICollection<string> existing)
        {
            if (!existing.Contains(name))
                return name;
            string extension = Path.GetExtension(name);
            string baseName = name.Substring(0, name.Length - extension.Length);
            for (int i = 1; ; i++)
            {
                string candidate = baseName + "(" + i.ToString(CultureInfo.InvariantCulture) + ")" + extension;
                if (!existing.Contains(candidate))
                    return candidate;
            }
        }

        private List<string> ListDirectory()
        {
            string path = m_workingDirectory.Length == 0 ? string.Empty : m_workingDirectory + "/";
            FtpWebRequest request = CreateRequest(path, WebRequestMethods.Ftp.ListDirectory);
            List<string> result = new List<string>();
            using (FtpWebResponse response = (FtpWebResponse)request.GetResponse())
            using (StreamReader reader = new StreamReader(response.GetResponseStream()))
            {
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    line = line.Trim();
                    if (line.Length > 0)
                        result.Add(line);
                }
            }
            return result;
        }

        private FtpWebRequest CreateRequest(string relativePath, string method)
        {
            Uri uri = new Uri(m_serverUri, EscapePath(relativePath));
            FtpWebRequest request = (FtpWebRequest)WebRequest.Create(uri);
            request.Method = method;
            request.Credentials = m_credentials;
            request.KeepAlive = false;
            request.UsePassive = UsePassive;
            return request;
        }

        private static string EscapePath(string path)
        {
            string[] parts = path.Split('/');
            for (int i = 0; i < parts.Length; i++)
                parts[i] = Uri.EscapeDataString(parts[i]);
            return string.Join("/", parts);
        }

        private static string Combine(string directory, string name)
        {
            name = name.Trim('/');
            return directory.Length == 0 ? name : directory + "/" + name;
        }
    }
}
