using Dapper;
