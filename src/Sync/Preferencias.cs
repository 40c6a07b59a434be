/*
 * Stores named values as "name::value" text lines in one file per user and reads them back as
 * strings. Guardar creates the file with a start line when it is missing, removes any earlier line
 * for the name, then appends the new one. LeerTodos parses every line into a dictionary, and Leer,
 * Instalado and Guardar build on it, so each lookup rereads the whole file. Eliminar rewrites the
 * file without the lines for a name.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;

namespace Sync
{
    public abstract class Preferencias
    {
        /// <summary>
        /// One file for each user, in that user's own application data folder, since it keeps the
        /// remembered password.
        /// </summary>
        private static string _Archivo = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData, Environment.SpecialFolderOption.Create), "Sync.ini");

        /// <summary>
        /// True only when the file exists and holds a non-empty value under the key Instalado.
        /// </summary>
        public static bool Instalado()
        {
            if(File.Exists(_Archivo))
            {
                return Leer("Instalado") != null;
            }

            return false;
        }

        private static void _Validar()
        {
            if (!File.Exists(_Archivo))
            {
                using (StreamWriter sw = File.AppendText(_Archivo))
                {
                    // This start line is itself a readable entry under the key Iniciado.
                    sw.WriteLine($"Iniciado::{DateTime.Today.ToUniversalTime()}");
                }
            }
        }

        public static void Guardar(string nombre, object valor)
        {
            _Validar();

            if (Leer(nombre) != null)
            {
                Eliminar(nombre);
            }

            using StreamWriter sw = File.AppendText(_Archivo);

            sw.WriteLine($"{nombre}::{valor}");
        }

        public static Dictionary<string, object> LeerTodos()
        {
            Dictionary<string, object> items = [];

            if (File.Exists(_Archivo))
            {
                foreach (string linea in File.ReadLines(_Archivo))
                {
                    if (linea.Contains("::"))
                    {
                        string[] tokens = linea.Split("::");

                        // A line must split into exactly two non-empty parts: "Modo::a::b" gives
                        // three tokens and "Modo::" gives an empty value, so both are skipped and
                        // Leer returns null for them.
                        if(tokens.Length == 2 && !string.IsNullOrEmpty(tokens[0]) && !string.IsNullOrEmpty(tokens[1]))
                        {
                            // When a key repeats, the later line wins.
                            if(items.Keys.Contains(tokens[0]))
                            {
                                items.Remove(tokens[0]);
                            }

                            items.Add(tokens[0], tokens[1]);
                        }
                    }
                }
            }

            return items;
        }

        public static object Leer(string nombre)
        {
            Dictionary<string, object> items = LeerTodos();

            if (!items.ContainsKey(nombre))
            {
                return null;
            }

            return items[nombre];
        }

        public static void Eliminar(string nombre)
        {
            if (File.Exists(_Archivo))
            {
                // Matching on the name plus the separator keeps "Clave" from removing a line such
                // as "Claves::1".
                List<string> lineas = [.. File.ReadAllLines(_Archivo).Where(l => !l.StartsWith(nombre + "::"))];

                File.WriteAllLines(_Archivo, lineas);
            }
        }
    }
}
